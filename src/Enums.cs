/// <summary>
/// The game's enumerations.
/// </summary>
public enum ElementType
{
    Fire,
    Water,
    Nature
}

public enum PlayerID
{
    Sword,
    Shield
}

public enum Directions
{
    Up,
    Down,
    Left,
    Right
}

public enum Languages
{
    English
}

public enum MovementPattern
{
    Linear,
    Sine,
    Follow
}

public enum Behaviour
{
    AlwaysGo,
    GoAndWait,
    GoAndWaitWhile
}

public enum EnemyTriggerState
{
    Move,
    Wait,
    WaitWhile
}

// EnemyAI takes 3 minus this value as the damage of a hit.
public enum ChargeInteraction
{
    Strong = 0,
    Neutral = 2,
    Weak = 3
}
