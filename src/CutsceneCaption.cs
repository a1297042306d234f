/*
 * Plays a narrated slideshow in which each scene shows a background sprite, plays a voice clip and
 * shows one caption line with a separate drop-cap first letter. Awake loads the captions for the
 * toolbox's current language, one line per scene, plus the clips and sprites for scenes 1 to
 * numberOfScenes. Update moves to the next scene 0.25 s after each clip ends. After the last scene
 * it raises the music to full over 0.35 s and, 0.75 s later, starts the toolbox fade with m_action
 * 2; Escape starts that fade at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class CutsceneCaption : MonoBehaviour {
    public Languages currentLanguage;

    public GameObject captionGameObject;
    public Font CaptionFont, FistLetterFont;
    AudioSource captionsAudioSource;
    public Image backgroundImage;
    public int numberOfScenes;
    [SerializeField] int currentScene;

    public List<AudioClip> cutsceneClips = new List<AudioClip>();
    public List<string> captionsText = new List<string>();
    public List<Sprite> backgroundSprites = new List<Sprite>();

    Text firstLetterCurrentCaptionText, currentCaptionText;
    float pauseTime = 0.0f;
    /// <summary>
    /// Steps through 0 (waiting), 1 (music raised) and 2 (fade started, end steps done).
    /// </summary>
    int pause = 0;

    // Use this for initialization
    void Awake() {
        currentLanguage = Singleton<Toolbox>.instance.currentLanguage;

        TextAsset txt = Resources.Load<TextAsset>("Cutscene/Text/" + currentLanguage.ToString());

        MemoryStream stream = new MemoryStream(txt.bytes);
        System.Text.Encoding textEncoder = System.Text.Encoding.UTF8;

        StreamReader reader = new StreamReader(stream, textEncoder);

        while (!reader.EndOfStream) {
            captionsText.Add(reader.ReadLine());
        }

        firstLetterCurrentCaptionText = captionGameObject.transform.GetChild(0).GetComponent<Text>();
        currentCaptionText = captionGameObject.transform.GetChild(1).GetComponent<Text>();

        // Resource numbers start at 1, so list index 0 holds resource "1" and matches
        // captionsText[0], the file's first line.
        for (int i = 1; i <= numberOfScenes; i++) {
            cutsceneClips.Add(Resources.Load<AudioClip>("Cutscene/" + currentLanguage.ToString() + "/" + i));
            backgroundSprites.Add(Resources.Load<Sprite>("Cutscene/" + i));
        }

        captionsAudioSource = this.GetComponent<AudioSource>();
    }


    void Start() {
        Singleton<Toolbox>.instance.sound.TransitionTo("Audio/CutSceneSong", 0.25f, 0.5f, true);

        currentScene = 0;
        SetNextScene();
    }

    // Update is called once per frame
    void Update() {

        // Setting pause to 2 only blocks the end-of-cutscene steps; the scene advancing below
        // still runs.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Singleton<Toolbox>.instance.transition.m_action = 2;
            Singleton<Toolbox>.instance.transition.FadePingPong(1.0f, 0.0f, 1.0f);
            pause = 2;
        }

        if (!captionsAudioSource.isPlaying) {


            if (currentScene >= numberOfScenes) {
                if (pause < 2) {
                    if (pause == 0) {
                        Singleton<Toolbox>.instance.sound.AudioGain(1.0f, 0.35f);
                        pause = 1;
                    }
                    pauseTime += Time.deltaTime;
                    if (pauseTime >= 0.75f) {
                        Singleton<Toolbox>.instance.transition.m_action = 2;
                        Singleton<Toolbox>.instance.transition.FadePingPong(1.0f, 0.0f, 1.0f);
                        pause = 2;
                    }
                }
            }
            else {
                pauseTime += Time.deltaTime;

                if (pauseTime >= 0.25f) {
                    pauseTime = 0.0f;
                    SetNextScene();
                }
            }
        }
    }
    IEnumerator waitForSeconds(float seconds) {
        yield return new WaitForSeconds(seconds);

    }

    public void SetNextScene() {
        // All three lists are read at currentScene, so the text file needs at least numberOfScenes
        // lines.
        backgroundImage.sprite = backgroundSprites[currentScene];
        captionsAudioSource.clip = cutsceneClips[currentScene];
        captionsAudioSource.Play();
        SetNextCaption(captionsText[currentScene]);

        currentScene++;
    }

    public void SetNextCaption(string caption) {
        // The caption must be non-empty, since caption[0] is read. "hello" becomes drop cap "H"
        // and text "ello", while a caption starting with '.' keeps its whole text and gets an
        // empty drop cap.
        string firstLetter = caption[0].ToString().ToUpperInvariant();
        string sentence = caption;
        if (firstLetter != ".") {
            sentence = caption.Remove(0, 1);
        } else {
            firstLetter = string.Empty;
        }

        firstLetterCurrentCaptionText.text = firstLetter;
        currentCaptionText.text = sentence;

        int lengthOfMessage = CalculateLengthOfMessage(currentCaptionText.text, 32);


        CharacterInfo character = new CharacterInfo();

        int length = 0;
        // The drop cap's width is set to its glyph advance at size 74 only when the font returns
        // info for that character; otherwise the previous width stays.
        if (firstLetter.Length > 0 && FistLetterFont.GetCharacterInfo(firstLetter[0], out character, 74, FontStyle.Normal)) {
            Vector2 newSize = firstLetterCurrentCaptionText.rectTransform.sizeDelta;
            length = character.advance;
            newSize.x = character.advance;
            Debug.Log(length);

            firstLetterCurrentCaptionText.rectTransform.sizeDelta = newSize;
        }
    }
    int CalculateLengthOfMessage(string message, int fontSize = 16) {
        int totalLength = 0;

        CharacterInfo characterInfo = new CharacterInfo();

        // Sums each character's advance at the given font size, giving the string's width in
        // pixels.
        foreach (char c in message) {
            CaptionFont.GetCharacterInfo(c, out characterInfo, fontSize, FontStyle.Normal);
            totalLength += characterInfo.advance;
        }

        return totalLength;
    }
}
