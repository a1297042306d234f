using UnityEngine;
using UnityEngine.SceneManagement;



/// <summary>
/// Runs three independent spawn timers, so up to three enemies can appear on the same frame.
/// </summary>
public class Arena : MonoBehaviour
{
    float spawnTime = 0.0f; //Dif. spawn times so they arent all at once.
    float spawnTime2 = 0.0f;
    float spawnTime3 = 0.0f;


    float spawnTimeMax;  //Max spawn time
    float spawnTimeMax2;
    float spawnTimeMax3;

    public GameObject enemy0; //Enemy variable for element 0,1,2
    public GameObject enemy1;
    public GameObject enemy2;

    public Transform[] spawners ; //Array of places to spawn from .

    private void Start()
    {

        //Rnadomise spwantimes/
        spawnTimeMax = Random.Range(3.0f, 6.0f);
        // The first limits come from staggered ranges (3–6, 4–7, 5–8 s) so the first spawns are
        // spread out. After each spawn the limit is redrawn from 1–8 s.
        spawnTimeMax2 = Random.Range(4.0f, 7.0f);
        spawnTimeMax3 = Random.Range(5.0f, 8.0f);


    }

    void Update()
    {

        IncrementTime();

		//Spawn enemies three times with dif spawn timers
        Spawn(ref spawnTime,ref spawnTimeMax);

        Spawn(ref spawnTime2, ref spawnTimeMax2);

        Spawn(ref spawnTime3, ref spawnTimeMax3);





    }

    /// <summary>
    /// The timer and limit are passed by ref so one method serves all three pairs. The timer
    /// restarts at zero and does not carry over the excess.
    /// </summary>
    void Spawn(ref float spawn,ref float max)
    {
        if (spawn > max)
        {
           

            spawn = 0.0f; //sets spawn time back too 0

            max = Random.Range(1.0f, 8.0f);  //Re randomise spawn time

            // The integer Random.Range excludes its upper bound, so element is 0, 1 or 2.
            int element = Random.Range(0, 3); //Randmoise element.

            string value = string.Empty;  //Copare at a string is neater for switch statements

			GameObject instanceEne = null;


            switch (element)
            {
                case 0:
                    instanceEne = enemy0;
                    value = "Fire";
                    break;
                case 1:
                    instanceEne = enemy1;
                    value = "Water;";
                    break;
                case 2:
                    instanceEne = enemy2;
                    value = "nature";
                    break;

                default:
                    break;
            }

            if (instanceEne != null)
            {    //Spawn new enemy in array of positions
				// The element also picks the spawner, so spawners needs at least three entries and
				// each element always appears at its own point.
				GameObject.Instantiate (instanceEne, spawners [element].position, Quaternion.identity);
            }


        }
    }
    void IncrementTime()
    {
        //All spawn timers
        spawnTime += Time.deltaTime;
        spawnTime2 += Time.deltaTime;
        spawnTime3 += Time.deltaTime;
    }
    
}
