/*
 * Shows a three-entry record table for one of three levels, sliding the table into view when the
 * object is enabled. OnEnable starts a fast slide and names Appear_a as its completion callback,
 * which then eases the table into its resting spot. Each frame, Update reads the shared
 * ButtonManager.Rank_Level to place the Me marker and refill the three texts from PlayerPrefs.
 * OnDisable puts the table back above the view so the slide plays again next time.
 */
using UnityEngine;

public class Rank : MonoBehaviour {
	public tk2dTextMesh First;
	public tk2dTextMesh Second;
	public tk2dTextMesh Third;
	public GameObject Me;
	public GameObject table;
	void OnEnable()
	{
        // Each time the screen opens it starts on level 1; anything else that writes this static
        // value changes which set Update shows.
        ButtonManager.Rank_Level = 1;
		// The first leg stops at y=-1, one unit past rest; oncompletetarget makes iTween call
		// Appear_a on this object, which then moves back up to y=0 at half speed.
		iTween.MoveTo(table,iTween.Hash("position",new Vector3(0,-1,-2),"speed",30, "easetype",iTween.EaseType.linear,"oncomplete","Appear_a","oncompletetarget",gameObject));
	}
	void OnDisable()
	{
		// Moving the table back up here gives the next OnEnable slide its starting point.
		table.transform.localPosition=new Vector3(0,11,0);
	}
	// Update is called once per frame
	void Update () {
        // Values other than 1, 2 or 3 match no case and leave Me where it last was.
        switch (ButtonManager.Rank_Level)
        {
            case 1:
                Me.transform.localPosition = new Vector3(-1.187787f, 3.883151f, -0.01f);
                break;
            case 2:
                Me.transform.localPosition = new Vector3(0.64f, 3.883151f, -0.01f);
                break;
            case 3:
                Me.transform.localPosition = new Vector3(2.55f, 3.883151f, -0.01f);
                break;
        }
			// Called every frame, so the texts follow a change of Rank_Level on the next frame and
			// always show what PlayerPrefs holds.
			ShowRecord ();

	}
	void Appear_a()
	{
		iTween.MoveTo(table,iTween.Hash("position",new Vector3(0,0,-2),"speed",15,"easetype",iTween.EaseType.linear));

	}
	/// <summary>
	/// Level 1, 2 and 3 select the key prefixes E_, N_ and H_, and slot n reads prefix + "record" +
	/// n, e.g. level 2 slot 3 reads N_record3. A stored 7.26 shows as "7.3"; a missing key blanks
	/// the slot, so old values from another level never linger.
	/// </summary>
	void ShowRecord()
	{
        if (ButtonManager.Rank_Level == 1)
        {
            if (PlayerPrefs.HasKey("E_record1"))
            {
                First.text = PlayerPrefs.GetFloat("E_record1").ToString("0.0");

            }
            else
                First.text = string.Empty;
            if (PlayerPrefs.HasKey("E_record2"))
            {
                Second.text = PlayerPrefs.GetFloat("E_record2").ToString("0.0");
            }
            else
                Second.text = string.Empty;
            if (PlayerPrefs.HasKey("E_record3"))
            {
                Third.text = PlayerPrefs.GetFloat("E_record3").ToString("0.0");

            }
            else
            {
                Third.text = string.Empty;
            }
        }
        if (ButtonManager.Rank_Level == 2)
        {
            if (PlayerPrefs.HasKey("N_record1"))
            {
                First.text = PlayerPrefs.GetFloat("N_record1").ToString("0.0");

            }
            else
                First.text = string.Empty;
            if (PlayerPrefs.HasKey("N_record2"))
            {
                Second.text = PlayerPrefs.GetFloat("N_record2").ToString("0.0");

            }
            else
                Second.text = string.Empty;
            if (PlayerPrefs.HasKey("N_record3"))
            {
                Third.text = PlayerPrefs.GetFloat("N_record3").ToString("0.0");

            }
            else
                Third.text = string.Empty;
        }
        if (ButtonManager.Rank_Level ==3)
        {
            if (PlayerPrefs.HasKey("H_record1"))
            {
                First.text = PlayerPrefs.GetFloat("H_record1").ToString("0.0");

            }
            else
                First.text = string.Empty;
            if (PlayerPrefs.HasKey("H_record2"))
            {
                Second.text = PlayerPrefs.GetFloat("H_record2").ToString("0.0");

            }
            else
                Second.text = string.Empty;
            if (PlayerPrefs.HasKey("H_record3"))
            {
                Third.text = PlayerPrefs.GetFloat("H_record3").ToString("0.0");

            }
            else
                Third.text = string.Empty;
        }
	}

}
