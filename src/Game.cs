/*
 * Runs the round loop of a four-player listening game. Start wires up the scene objects, resets
 * shared state through NewGame and opens round one. Each round, NextRound loads the next clip,
 * gives the four sprites unused images and restarts the on-screen prompt. Update counts the timer
 * down, unlocks input after the listening phase, fades the music near the end and closes the round
 * once time runs out or all four players have chosen. Closing a round adds matching choices to the
 * affinity counters on GlobalVar.Instance, which the scoreboard scene reads after the last round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Game : MonoBehaviour {

    public GameObject Player1, Player2, Player3, Player4;
    public GameObject Image1, Image2, Image3, Image4;
    public GameObject LinkTopLeft, LinkTopRight, LinkBotLeft, LinkBotRight, LinkMidHor, LinkMidVert;
    public GameObject MusicStreamer;

    /// <summary>
    /// Count of rounds started. NextRound compares it with RoundNumber before incrementing: with 5
    /// rounds it runs 1 to 5, and the sixth call loads the scoreboard.
    /// </summary>
    public int currentRound;
    /// <summary>
    /// Seconds left in the current round. NextRound resets it to RoundTime (30) and Update lowers
    /// it each frame.
    /// </summary>
    private float _timer;

    /// <summary>
    /// Gates Update. It is cleared the moment a round closes, so the closing steps run once before
    /// NextRound sets it again.
    /// </summary>
    private bool isPlaying;

    private Player _player1, _player2, _player3, _player4;
    private UISprite _image1, _image2, _image3, _image4;
    private UI2DSprite _linkTopLeft, _linkTopRight, _linkBotLeft, _linkBotRight, _linkMidHor, _linkMidVert;
    private MusicManager _musicManager;
    private AudioSource _audioSource;
    /// <summary>
    /// Keeps the audio fade from being restarted every frame; NextRound clears it each round.
    /// </summary>
    private bool isFading;

    private UILabel _instructionLabel;

    /// <summary>
    /// Image indices already shown. Nothing here clears it, so no index repeats within one Game
    /// instance: 4 per round over 15 rounds uses 60 of the 92.
    /// </summary>
    private HashSet<int> _imageIndexHash = new HashSet<int>();

    // Use this for initialization
    void Start () {
	
        _player1 = Player1.GetComponent(typeof(Player)) as Player;
        _player2 = Player2.GetComponent(typeof(Player)) as Player;
        _player3 = Player3.GetComponent(typeof(Player)) as Player;
        _player4 = Player4.GetComponent(typeof(Player)) as Player;

        _image1 = Image1.GetComponent(typeof(UISprite)) as UISprite;
        _image2 = Image2.GetComponent(typeof(UISprite)) as UISprite;
        _image3 = Image3.GetComponent(typeof(UISprite)) as UISprite;
        _image4 = Image4.GetComponent(typeof(UISprite)) as UISprite;

        _linkTopLeft = LinkTopLeft.GetComponent(typeof(UI2DSprite)) as UI2DSprite;
        _linkTopRight = LinkTopRight.GetComponent(typeof(UI2DSprite)) as UI2DSprite;
        _linkBotLeft = LinkBotLeft.GetComponent(typeof(UI2DSprite)) as UI2DSprite;
        _linkBotRight = LinkBotRight.GetComponent(typeof(UI2DSprite)) as UI2DSprite;
        _linkMidHor = LinkMidHor.GetComponent(typeof(UI2DSprite)) as UI2DSprite;
        _linkMidVert = LinkMidVert.GetComponent(typeof(UI2DSprite)) as UI2DSprite;

        _musicManager = MusicStreamer.GetComponent(typeof(MusicManager)) as MusicManager;

        // The label is looked up by name, so the scene needs an object called lbl_listen carrying
        // a UILabel.
        _instructionLabel = GameObject.Find("lbl_listen").GetComponent(typeof(UILabel)) as UILabel;

        _audioSource = MusicStreamer.GetComponent(typeof (AudioSource)) as AudioSource;

        _timer = GlobalVar.Instance.RoundTime;

        // Input stays locked until Update reaches the end of the listening phase.
        GlobalVar.Instance.isInputAuth = false;

        // NewGame must come first: it clears the counters and builds the playlist that NextRound
        // draws from through Next.
        NewGame();
        NextRound();
    }
	
	// Update is called once per frame
	void Update () {
        if (isPlaying)
        {
            _timer -= Time.deltaTime;

            // With RoundTime 30 and RoundCap 10 this holds once the timer is under 20, that is
            // after the first 10 seconds of listening. From then on input is allowed every frame.
            if (_timer < GlobalVar.Instance.RoundTime - GlobalVar.Instance.RoundCap)
            {
                // Below 11 seconds left, a 10-second fade from volume 1 to 0 starts, so the music
                // is close to silent as the timer reaches 0.
                if (!isFading && _timer < 11)
                {
                    isFading = true;
                    StartCoroutine(Utility.fadeAudioSource(_audioSource, 1, 0, 10, Utility.EaseType.None));
                }

                GlobalVar.Instance.isInputAuth = true;

                if (_timer <= 0)
                {
                    isPlaying = false;
                    // Stopping coroutines first halts the audio fade and label countdown of the
                    // round just closed. Otherwise they would overwrite the volume and label text
                    // that NextRound sets up.
                    StopAllCoroutines();
                    evaluateAfinities(_player1.Choice, _player2.Choice, _player3.Choice, _player4.Choice);
                    NextRound();
                }
            }

            // Ends the round early once all four have chosen. HasPlayed can only turn true while
            // input is allowed.
            if (_player1.HasPlayed && _player2.HasPlayed && _player3.HasPlayed && _player4.HasPlayed)
            {
                isPlaying = false;
                StopAllCoroutines();
                evaluateAfinities(_player1.Choice, _player2.Choice, _player3.Choice, _player4.Choice);
                NextRound();
            }
        }
    }

    void OnGUI()
    {
    }

    public void NewGame()
    {
        GlobalVar.Instance.NewGame();
        currentRound = 0;
        _musicManager.NewGame();
    }

    public void NextRound()
    {
        isFading = false;

        if (currentRound < GlobalVar.Instance.RoundNumber)
        {
            _player1.ResetChoice();
            _player2.ResetChoice();
            _player3.ResetChoice();
            _player4.ResetChoice();

            _timer = GlobalVar.Instance.RoundTime;
            GlobalVar.Instance.isInputAuth = false;

            // Next moves the next playlist clip into the AudioSource, and Play at the end of this
            // block starts it.
            _musicManager.Next();

            // Restores full volume, since the previous round's fade left it near 0.
            _audioSource.volume = 1;

            currentRound++;
            isPlaying = true;

            StartCoroutine(fadeOutListen());
            StartCoroutine(setRandomImageOnSprite(_image1));
            StartCoroutine(setRandomImageOnSprite(_image2));
            StartCoroutine(setRandomImageOnSprite(_image3));
            StartCoroutine(setRandomImageOnSprite(_image4));
            _musicManager.Play();
        }
        else
        {
            _musicManager.Stop();
            // The affinity counters survive the scene load because the GlobalVar instance lives in
            // a static field.
            Application.LoadLevel("scoreboard");
        }
    }

    public IEnumerator setRandomImageOnSprite(UISprite sprite)
    {
        // Range(1, 92) yields 1 to 91. A taken index steps upward and wraps from 92 back to 1, so
        // 92 is reached only by stepping.
        int rand = UnityEngine.Random.Range(1, 92);

        while (_imageIndexHash.Contains(rand))
        {
            rand++;
            if (rand > 92)
            {
                rand = 1;
            }
        }

        _imageIndexHash.Add(rand);
        // Sprite names take the form "image (N)", so index 7 gives "image (7)".
        sprite.spriteName = "image (" + rand + ")";

        // The coroutine never waits, so StartCoroutine runs it to the end at once and the sprite
        // is set before NextRound continues.
        yield break;
    }

    /// <summary>
    /// The waits line up with RoundTime 30 and RoundCap 10. "Listen..." fades out over the first 10
    /// seconds and "Choose an image !" shows from 10 to 20 seconds. The digits 10 down to 0 then
    /// follow the timer, one per second. The fixed 10- and 1-second waits don't follow RoundTime or
    /// RoundCap, so changing either puts the countdown out of step.
    /// </summary>
    public IEnumerator fadeOutListen()
    {
        _instructionLabel.text = "Listen...";
        _instructionLabel.alpha = 1;

        StartCoroutine(Utility.fadeUILabel(_instructionLabel, 1, 0, GlobalVar.Instance.RoundCap, Utility.EaseType.In));
        yield return new WaitForSeconds(GlobalVar.Instance.RoundCap);

        _instructionLabel.text = "Choose an image !";
        _instructionLabel.alpha = 1;

        yield return new WaitForSeconds(10);
        _instructionLabel.text = "10";
        yield return new WaitForSeconds(1);
        _instructionLabel.text = "9";
        yield return new WaitForSeconds(1);
        _instructionLabel.text = "8";
        yield return new WaitForSeconds(1);
        _instructionLabel.text = "7";
        yield return new WaitForSeconds(1);
        _instructionLabel.text = "6";
        yield return new WaitForSeconds(1);
        _instructionLabel.text = "5";
        yield return new WaitForSeconds(1);
        _instructionLabel.text = "4";
        yield return new WaitForSeconds(1);
        _instructionLabel.text = "3";
        yield return new WaitForSeconds(1);
        _instructionLabel.text = "2";
        yield return new WaitForSeconds(1);
        _instructionLabel.text = "1";
        yield return new WaitForSeconds(1);
        _instructionLabel.text = "0";
    }

    /// <summary>
    /// Each matching pair raises both directions of its affinity and restarts its link fade from
    /// the current alpha with the ratio of matches to RoundNumber. For example, 2 matches over 5
    /// rounds gives 0.4.
    /// </summary>
    public void evaluateAfinities(int Player1Choice, int Player2Choice, int Player3Choice, int Player4Choice)
    {
        // Pairs map to links as follows: P1-P2 top left, P1-P3 mid horizontal, P1-P4 bottom left,
        // P2-P3 top right, P2-P4 mid vertical and P3-P4 bottom right. A player who pressed nothing
        // keeps Choice 0, so two such players compare equal.
        if (Player1Choice == Player2Choice)
        {
            GlobalVar.Instance.P1AfinityToP2++;
            GlobalVar.Instance.P2AfinityToP1++;
            // The cast makes this float division; without it, 2 / 5 would give 0.
            float targetAlpha = (float)GlobalVar.Instance.P1AfinityToP2 / GlobalVar.Instance.RoundNumber;
            StartCoroutine(Utility.fadeUI2DSprite(_linkTopLeft, _linkTopLeft.alpha, targetAlpha, 1, Utility.EaseType.None));
        }
        if (Player1Choice == Player3Choice)
        {
            GlobalVar.Instance.P1AfinityToP3++;
            GlobalVar.Instance.P3AfinityToP1++;
            float targetAlpha = (float)GlobalVar.Instance.P1AfinityToP3 / GlobalVar.Instance.RoundNumber;
            StartCoroutine(Utility.fadeUI2DSprite(_linkMidHor, _linkMidHor.alpha, targetAlpha, 1, Utility.EaseType.None));
        }
        if (Player1Choice == Player4Choice)
        {
            GlobalVar.Instance.P1AfinityToP4++;
            GlobalVar.Instance.P4AfinityToP1++;
            float targetAlpha = (float)GlobalVar.Instance.P1AfinityToP4 / GlobalVar.Instance.RoundNumber;
            StartCoroutine(Utility.fadeUI2DSprite(_linkBotLeft, _linkBotLeft.alpha, targetAlpha, 1, Utility.EaseType.None));
        }
        if (Player2Choice == Player3Choice)
        {
            GlobalVar.Instance.P2AfinityToP3++;
            GlobalVar.Instance.P3AfinityToP2++;
            float targetAlpha = (float)GlobalVar.Instance.P2AfinityToP3 / GlobalVar.Instance.RoundNumber;
            StartCoroutine(Utility.fadeUI2DSprite(_linkTopRight, _linkTopRight.alpha, targetAlpha, 1, Utility.EaseType.None));
        }
        if (Player2Choice == Player4Choice)
        {
            GlobalVar.Instance.P2AfinityToP4++;
            GlobalVar.Instance.P4AfinityToP2++;
            float targetAlpha = (float)GlobalVar.Instance.P2AfinityToP4 / GlobalVar.Instance.RoundNumber;
            StartCoroutine(Utility.fadeUI2DSprite(_linkMidVert, _linkMidVert.alpha, targetAlpha, 1, Utility.EaseType.None));
        }
        if (Player3Choice == Player4Choice)
        {
            GlobalVar.Instance.P3AfinityToP4++;
            GlobalVar.Instance.P4AfinityToP3++;
            float targetAlpha = (float)GlobalVar.Instance.P3AfinityToP4 / GlobalVar.Instance.RoundNumber;
            StartCoroutine(Utility.fadeUI2DSprite(_linkBotRight, _linkBotRight.alpha, targetAlpha, 1, Utility.EaseType.None));
        }
    }
}
