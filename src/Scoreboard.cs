/*
 * Shows the end-of-game result: the three player pairs with the most matching choices as friends
 * and the three with the fewest as enemies. Start copies one direction of each pair's counter from
 * GlobalVar.Instance, sorts the six pairs ascending and writes each pair's two player names into
 * the labels. A coroutine then counts the percentage labels up from 0 to matches divided by
 * RoundNumber.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scoreboard : MonoBehaviour {

    public GameObject lbl_px_friends_tl, lbl_px_friends_tr, lbl_px_friends_ml, lbl_px_friends_mr, lbl_px_friends_bl, lbl_px_friends_br;
    public GameObject lbl_px_ennemies_tl, lbl_px_ennemies_tr, lbl_px_ennemies_ml, lbl_px_ennemies_mr, lbl_px_ennemies_bl, lbl_px_ennemies_br;
    public GameObject lbl_percent_friends_top, lbl_percent_friends_mid, lbl_percent_friends_bot;
    public GameObject lbl_percent_ennemies_top, lbl_percent_ennemies_mid, lbl_percent_ennemies_bot;

    private UILabel _lbl_px_friends_tl, _lbl_px_friends_tr, _lbl_px_friends_ml, _lbl_px_friends_mr, _lbl_px_friends_bl, _lbl_px_friends_br;
    private UILabel _lbl_px_ennemies_tl, _lbl_px_ennemies_tr, _lbl_px_ennemies_ml, _lbl_px_ennemies_mr, _lbl_px_ennemies_bl, _lbl_px_ennemies_br;
    private UILabel _lbl_percent_friends_top, _lbl_percent_friends_mid, _lbl_percent_friends_bot;
    private UILabel _lbl_percent_ennemies_top, _lbl_percent_ennemies_mid, _lbl_percent_ennemies_bot;

    /// <summary>
    /// Six entries, one for each pair of players. Only one direction is read, since Game raises
    /// both together.
    /// </summary>
    private List<Afinity> afinitiesList = new List<Afinity>();

	// Use this for initialization
	void Start () {
        _lbl_px_friends_tl = lbl_px_friends_tl.GetComponent(typeof(UILabel)) as UILabel;
        _lbl_px_friends_tr = lbl_px_friends_tr.GetComponent(typeof(UILabel)) as UILabel;
        _lbl_px_friends_ml = lbl_px_friends_ml.GetComponent(typeof(UILabel)) as UILabel;
        _lbl_px_friends_mr = lbl_px_friends_mr.GetComponent(typeof(UILabel)) as UILabel;
        _lbl_px_friends_bl = lbl_px_friends_bl.GetComponent(typeof(UILabel)) as UILabel;
        _lbl_px_friends_br = lbl_px_friends_br.GetComponent(typeof(UILabel)) as UILabel;

        _lbl_px_ennemies_tl = lbl_px_ennemies_tl.GetComponent(typeof(UILabel)) as UILabel;
        _lbl_px_ennemies_tr = lbl_px_ennemies_tr.GetComponent(typeof(UILabel)) as UILabel;
        _lbl_px_ennemies_ml = lbl_px_ennemies_ml.GetComponent(typeof(UILabel)) as UILabel;
        _lbl_px_ennemies_mr = lbl_px_ennemies_mr.GetComponent(typeof(UILabel)) as UILabel;
        _lbl_px_ennemies_bl = lbl_px_ennemies_bl.GetComponent(typeof(UILabel)) as UILabel;
        _lbl_px_ennemies_br = lbl_px_ennemies_br.GetComponent(typeof(UILabel)) as UILabel;

        _lbl_percent_friends_top = lbl_percent_friends_top.GetComponent(typeof(UILabel)) as UILabel;
        _lbl_percent_friends_mid = lbl_percent_friends_mid.GetComponent(typeof(UILabel)) as UILabel;
        _lbl_percent_friends_bot = lbl_percent_friends_bot.GetComponent(typeof(UILabel)) as UILabel;

        _lbl_percent_ennemies_top = lbl_percent_ennemies_top.GetComponent(typeof(UILabel)) as UILabel;
        _lbl_percent_ennemies_mid = lbl_percent_ennemies_mid.GetComponent(typeof(UILabel)) as UILabel;
        _lbl_percent_ennemies_bot = lbl_percent_ennemies_bot.GetComponent(typeof(UILabel)) as UILabel;

	    // Each ID holds two names that are split on '_' below, so "P1_P3" puts P1 in a left label
	    // and P3 in a right label.
	    afinitiesList.Add(new Afinity("P1_P2", GlobalVar.Instance.P1AfinityToP2));
        afinitiesList.Add(new Afinity("P1_P3", GlobalVar.Instance.P1AfinityToP3));
        afinitiesList.Add(new Afinity("P1_P4", GlobalVar.Instance.P1AfinityToP4));
        afinitiesList.Add(new Afinity("P2_P3", GlobalVar.Instance.P2AfinityToP3));
        afinitiesList.Add(new Afinity("P2_P4", GlobalVar.Instance.P2AfinityToP4));
        afinitiesList.Add(new Afinity("P3_P4", GlobalVar.Instance.P3AfinityToP4));

        // After the ascending sort, index 5 has the most matches and index 0 the fewest. For
        // example, with P1_P2 at 3 and the rest at 0, ties keep insertion order, giving P1_P3,
        // P1_P4, P2_P3, P2_P4, P3_P4, P1_P2. So P1 and P2 fill the top friends row and P1 and P3
        // the top enemies row.
        sort(afinitiesList);

        // Friends fill top to bottom from the highest count down.
        _lbl_px_friends_tl.text = afinitiesList[5].ID.Split('_')[0];
        _lbl_px_friends_tr.text = afinitiesList[5].ID.Split('_')[1];
        _lbl_px_friends_ml.text = afinitiesList[4].ID.Split('_')[0];
        _lbl_px_friends_mr.text = afinitiesList[4].ID.Split('_')[1];
        _lbl_px_friends_bl.text = afinitiesList[3].ID.Split('_')[0]; 
        _lbl_px_friends_br.text = afinitiesList[3].ID.Split('_')[1];
        
        // Enemies fill top to bottom from the lowest count up.
        _lbl_px_ennemies_tl.text = afinitiesList[0].ID.Split('_')[0];
        _lbl_px_ennemies_tr.text = afinitiesList[0].ID.Split('_')[1];
        _lbl_px_ennemies_ml.text = afinitiesList[1].ID.Split('_')[0];
        _lbl_px_ennemies_mr.text = afinitiesList[1].ID.Split('_')[1];
        _lbl_px_ennemies_bl.text = afinitiesList[2].ID.Split('_')[0];
        _lbl_px_ennemies_br.text = afinitiesList[2].ID.Split('_')[1];

        StartCoroutine("evaluateAndDisplayPercent");
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    private IEnumerator evaluateAndDisplayPercent()
    {
        // afinityCount is a float, so this divides as floats: 2 matches over 3 rounds gives 0.667,
        // shown as 66% once cast to int.
        float ennemiesTopRatio = afinitiesList[0].afinityCount / GlobalVar.Instance.RoundNumber;
        float ennemiesMidRatio = afinitiesList[1].afinityCount / GlobalVar.Instance.RoundNumber;
        float ennemiesBotRatio = afinitiesList[2].afinityCount / GlobalVar.Instance.RoundNumber;
        float friendsBotRatio = afinitiesList[3].afinityCount / GlobalVar.Instance.RoundNumber;
        float friendsMidRatio = afinitiesList[4].afinityCount / GlobalVar.Instance.RoundNumber;
        float friendsTopRatio = afinitiesList[5].afinityCount / GlobalVar.Instance.RoundNumber;

        // The percentages climb over 10 seconds. t grows by deltaTime / 10 per frame and is eased
        // in and out before the lerp from 0.
        float duration = 10f;
        float speed = 1f / duration;

        const float endValue = 1;

        float t = 0.0f;
        while (t < endValue)
        {
            _lbl_percent_friends_top.text = ((int)Mathf.Lerp(0, friendsTopRatio * 100, Utility.Ease(t, Utility.EaseType.InOut))) + "%";
            _lbl_percent_friends_mid.text = ((int)Mathf.Lerp(0, friendsMidRatio * 100, Utility.Ease(t, Utility.EaseType.InOut))) + "%";
            _lbl_percent_friends_bot.text = ((int)Mathf.Lerp(0, friendsBotRatio * 100, Utility.Ease(t, Utility.EaseType.InOut))) + "%";

            _lbl_percent_ennemies_top.text = ((int)Mathf.Lerp(0, ennemiesTopRatio * 100, Utility.Ease(t, Utility.EaseType.InOut))) + "%";
            _lbl_percent_ennemies_mid.text = ((int)Mathf.Lerp(0, ennemiesMidRatio * 100, Utility.Ease(t, Utility.EaseType.InOut))) + "%";
            _lbl_percent_ennemies_bot.text = ((int)Mathf.Lerp(0, ennemiesBotRatio * 100, Utility.Ease(t, Utility.EaseType.InOut))) + "%";

            // yield return 0 waits one frame, so the first frame shows 0% and t only advances
            // after it.
            yield return 0;
            t += Time.deltaTime * speed;
        }

        // The loop stops before it shows t at 1, so the exact final values are written here.
        _lbl_percent_friends_top.text = ((int)(friendsTopRatio * 100)) + "%";
        _lbl_percent_friends_mid.text = ((int)(friendsMidRatio * 100)) + "%";
        _lbl_percent_friends_bot.text = ((int)(friendsBotRatio * 100)) + "%";

        _lbl_percent_ennemies_top.text = ((int)(ennemiesTopRatio * 100)) + "%";
        _lbl_percent_ennemies_mid.text = ((int)(ennemiesMidRatio * 100)) + "%";
        _lbl_percent_ennemies_bot.text = ((int)(ennemiesBotRatio * 100)) + "%";
    }

    /// <summary>
    /// Bubble sort into ascending afinityCount. Pass i carries the smallest remaining entry down to
    /// index i - 1 by comparing neighbours from the end. Only a strictly smaller count swaps, so
    /// equal counts keep their order.
    /// </summary>
    private void sort(List<Afinity> list)
    {
        for (int i = 1; i < list.Count; i++)
        {
            for (int j = list.Count; j > i; j--)
            {
                if (list[j - 1].afinityCount < list[j - 2].afinityCount)
                {
                    Afinity buf = list[j - 1];
                    list[j - 1] = list[j - 2];
                    list[j - 2] = buf;
                }
            }
        }
    }

    /// <summary>
    /// Pairs a player-pair ID with its match count. The count is stored as a float so the ratio
    /// division in evaluateAndDisplayPercent is not integer division.
    /// </summary>
    private struct Afinity
    {
        public string ID;
        public float afinityCount;

        public Afinity(string id, int af)
        {
            ID = id;
            afinityCount = af;
        }
    }
}
