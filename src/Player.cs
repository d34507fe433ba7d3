/*
 * Reads one player's choice from four configured keys, only while GlobalVar.Instance.isInputAuth
 * is set. The first key pressed fixes Choice at 1 to 4 and sets HasPlayed. That stops further
 * reading until Game calls ResetChoice.
 */
using UnityEngine;

public class Player : MonoBehaviour {

    private GlobalVar _globalVar = GlobalVar.Instance;

    public KeyCode key1, key2, key3, key4;
    public int Choice;
    public bool HasPlayed;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (_globalVar.isInputAuth && !HasPlayed)
	    {
	        // If several keys go down in the same frame, the lowest-numbered one wins.
	        if (Input.GetKeyDown(key1))
	        {
	            Choice = 1;
	            HasPlayed = true;
	        }
	        else if (Input.GetKeyDown(key2))
	        {
	            Choice = 2;
	            HasPlayed = true;
	        }
	        else if (Input.GetKeyDown(key3))
	        {
	            Choice = 3;
	            HasPlayed = true;
	        }
	        else if (Input.GetKeyDown(key4))
	        {
	            Choice = 4;
	            HasPlayed = true;
	        }
	    }
	}

    public void ResetChoice()
    {
        Choice = 0;
        HasPlayed = false;
    }
}
