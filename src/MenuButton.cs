/*
 * Handles clicks on the main menu buttons, each of which carries this script. The first Start to
 * run finds the seven buttons' colliders by name and stores them in static fields that every
 * instance shares. OnClick then plays the click sound and acts on the name of the object it sits
 * on. Each branch first disables all seven colliders so no second click lands during a transition.
 * It then fades panels and re-enables only the buttons of the panel being shown, or sets the round
 * count and loads the game scene.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(UILabel))]

public class MenuButton : MonoBehaviour {

    private AudioSource _audioSource;

    /// <summary>
    /// Shared by all instances. After a scene reload the destroyed colliders compare equal to null
    /// under Unity's object equality, so Start finds them again.
    /// </summary>
    public static BoxCollider btnBackCollider, btnCredisCollider, btnPlayCollider, btnQuitCollider, btnFiveCollider, btnTenCollider, btnFifteenCollider;

    // Use this for initialization
    void Start () {
        _audioSource = gameObject.GetComponent(typeof(AudioSource)) as AudioSource;

        if (btnBackCollider == null)
        {
            btnBackCollider = GameObject.Find("btn_Back").GetComponent(typeof(BoxCollider)) as BoxCollider;
        }

        if (btnCredisCollider == null)
        {
            btnCredisCollider = GameObject.Find("btn_Credits").GetComponent(typeof(BoxCollider)) as BoxCollider;
        }

        if (btnPlayCollider == null)
        {
            btnPlayCollider = GameObject.Find("btn_Play").GetComponent(typeof(BoxCollider)) as BoxCollider;
        }

        if (btnQuitCollider == null)
        {
            btnQuitCollider = GameObject.Find("btn_Quit").GetComponent(typeof(BoxCollider)) as BoxCollider;
        }

        if (btnFiveCollider == null)
        {
            btnFiveCollider = GameObject.Find("btn_Five").GetComponent(typeof(BoxCollider)) as BoxCollider;
        }

        if (btnTenCollider == null)
        {
            btnTenCollider = GameObject.Find("btn_Ten").GetComponent(typeof(BoxCollider)) as BoxCollider;
        }

        if (btnFifteenCollider == null)
        {
            btnFifteenCollider = GameObject.Find("btn_Fifteen").GetComponent(typeof(BoxCollider)) as BoxCollider;
        }
	}

    IEnumerator OnClick()
    {
        // The click sound plays first for every button, Quit included.
        _audioSource.Play();

        if (gameObject.name == "btn_Play")
        {
            deactivateAllColliders();
            UIPanel mainPanel = GameObject.Find("Main_Panel").GetComponent(typeof(UIPanel)) as UIPanel;
            StartCoroutine(Utility.fadeUIPanel(mainPanel, 1, 0, 0.5f, Utility.EaseType.None));
            UIPanel roundPanel = GameObject.Find("Round_Panel").GetComponent(typeof(UIPanel)) as UIPanel;
            StartCoroutine(Utility.fadeUIPanel(roundPanel, 0, 1, 0.5f, Utility.EaseType.None));
            // The round buttons are enabled right away, without waiting for the 0.5-second fade as
            // the Credits and Back branches do.
            btnTenCollider.enabled = true;
            btnFiveCollider.enabled = true;
            btnFifteenCollider.enabled = true;
        }
        else if (gameObject.name == "btn_Credits")
        {
            deactivateAllColliders();
            UIPanel mainPanelWidget = GameObject.Find("Main_Panel").GetComponent(typeof(UIPanel)) as UIPanel;
            StartCoroutine(Utility.fadeUIPanel(mainPanelWidget, 1, 0, 0.5f, Utility.EaseType.None));
            UIPanel creditsPanelWidget = GameObject.Find("Credits_Panel").GetComponent(typeof(UIPanel)) as UIPanel;
            StartCoroutine(Utility.fadeUIPanel(creditsPanelWidget, 0, 1, 0.5f, Utility.EaseType.None));
            // Waiting out the 0.5-second fade keeps Back unclickable until the credits panel is
            // fully shown.
            yield return new WaitForSeconds(0.5f);
            btnBackCollider.enabled = true;
        }
        else if (gameObject.name == "btn_Quit")
        {
            deactivateAllColliders();
            Application.Quit();
        }
        else if (gameObject.name == "btn_Back")
        {
            deactivateAllColliders();
            UIPanel mainPanelWidget = GameObject.Find("Main_Panel").GetComponent(typeof(UIPanel)) as UIPanel;
            StartCoroutine(Utility.fadeUIPanel(mainPanelWidget, 0, 1, 0.5f, Utility.EaseType.None));
            UIPanel creditsPanelWidget = GameObject.Find("Credits_Panel").GetComponent(typeof(UIPanel)) as UIPanel;
            StartCoroutine(Utility.fadeUIPanel(creditsPanelWidget, 1, 0, 0.5f, Utility.EaseType.None));
            // The main menu buttons come back only after the 0.5-second fade back finishes.
            yield return new WaitForSeconds(0.5f);
            btnCredisCollider.enabled = true;
            btnPlayCollider.enabled = true;
            btnQuitCollider.enabled = true;
        }
        else if (gameObject.name == "btn_Five")
        {
            deactivateAllColliders();
            // GlobalVar keeps this value across the scene load; Game reads it as the round count
            // and MusicManager as the playlist length.
            GlobalVar.Instance.RoundNumber = 5;
            Application.LoadLevel("scene1");
        }
        else if (gameObject.name == "btn_Ten")
        {
            deactivateAllColliders();
            GlobalVar.Instance.RoundNumber = 10;
            Application.LoadLevel("scene1");
        }
        else if (gameObject.name == "btn_Fifteen")
        {
            deactivateAllColliders();
            GlobalVar.Instance.RoundNumber = 15;
            Application.LoadLevel("scene1");
        }
    }

    /// <summary>
    /// Disables every menu collider, including those on hidden panels, so nothing can be clicked
    /// until a branch re-enables the buttons it wants.
    /// </summary>
    public void deactivateAllColliders()
    {
        btnBackCollider.enabled = false;
        btnCredisCollider.enabled = false;
        btnPlayCollider.enabled = false;
        btnQuitCollider.enabled = false;
        btnFiveCollider.enabled = false;
        btnTenCollider.enabled = false;
        btnFifteenCollider.enabled = false;
    }
}
