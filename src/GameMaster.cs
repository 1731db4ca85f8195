/*
 * Keeps the run's score and the saved player stats. Awake reads rank, high score, distance and
 * experience from PlayerPrefs, hides the death buttons and finds the player and GUI. Each frame it
 * copies the score from PlayerGUI.levelcount and the death flag from PlayerMovement. On the first
 * frame the player is dead, checkScore plays the death sound, stores a rank, shows the buttons,
 * adds experience and distance, saves any new high score and calls gui.onDeath. xLoc and zLoc
 * append foliage coordinates to arrays that grow as needed.
 */
using UnityEngine;

public class GameMaster : MonoBehaviour {
	public AudioSource aSource;
	public AudioClip deathNoise;
    private PlayerGUI gui; 
    private PlayerMovement player;
	private GameObject[] deathButtons;

	public int foliageSpawned;
    public int currentScore;
    public GameObject deadCharacter;
    public float explosiveForce;
    public float explosiveRadius;
	public float highScore;
    public float totalDistTraveled;
    public float experience;
    public float expGained;
    public string curRank, maxRank;
	private float[] foliageLocX;
	private float[] foliageLocZ;
	private int countX, countZ;
	public bool isDead, showRetryButton;
	private bool checkedOnce;
	void Awake () {
		// The buttons are collected while still active, because FindGameObjectsWithTag returns
		// only active objects; once hidden they are reached through this array alone.
		deathButtons = GameObject.FindGameObjectsWithTag ("DeathButton");
		for (int i = 0; i < deathButtons.Length; i++) {
			deathButtons[i].SetActive(false);
		}
        curRank = PlayerPrefs.GetString ("CurRank");
        maxRank = PlayerPrefs.GetString ("TopRank");
		highScore = PlayerPrefs.GetFloat ("HighScore");
        totalDistTraveled = PlayerPrefs.GetFloat("total_dist");
        experience = PlayerPrefs.GetFloat("exp");
		player = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerMovement>();
        gui = GameObject.FindGameObjectWithTag("GUICamera").GetComponent<PlayerGUI>();
        foliageSpawned = 0;
		// Starts at 1000; xLoc and zLoc double it when full.
		foliageLocX = new float[1000];
		foliageLocZ = new float[1000];
	}

    // Update is called once per frame
    void Update() {
        currentScore = gui.levelcount;
        if (player != null) {
            isDead = player.isDead;
        }
        if (isDead) {
            checkScore();
        }
    }

	public void xLoc(float posX){
		// A full array doubles in size, so the 1001st call grows it from 1000 to 2000 entries
		// before writing.
		if (countX == foliageLocX.Length) { System.Array.Resize (ref foliageLocX, countX * 2); }
		foliageLocX [countX] = posX;
		countX++;
		}

	/// <summary>
	/// The coordinate arrives as an int and is stored as a float, so Z positions keep only whole
	/// values.
	/// </summary>
	public void zLoc(int posZ){
		if (countZ == foliageLocZ.Length) { System.Array.Resize (ref foliageLocZ, countZ * 2); }
		foliageLocZ [countZ] = posZ;
		countZ++;
		}

    void checkScore() {
		if (checkedOnce == false) {
			aSource.PlayOneShot(deathNoise);
			Debug.logger.Log("Called Check Score");
			// The rank is set before highScore is updated, so rankSet still compares against the
			// old high score; running it after the block below would stop TopRank from ever being
			// written.
			rankCase(currentScore);
			for (int i = 0; i < deathButtons.Length; i++) {
				deathButtons[i].SetActive(true);
			}
			// Experience is a tenth of the score rounded up: a score of 23 gives 2.3, which
			// becomes 3.
			expGained = Mathf.Ceil(currentScore/10f);
			experience += expGained;
			totalDistTraveled += currentScore;
			PlayerPrefs.SetFloat ("total_dist", totalDistTraveled);
			PlayerPrefs.SetFloat ("exp", experience);
			if (currentScore > highScore) {
				highScore = currentScore;
				PlayerPrefs.SetFloat ("HighScore", highScore);
			}
			gui.onDeath ();
			// Setting the flag last means the sound, saves and onDeath run once per death, even
			// though Update calls this every frame while isDead stays true.
			checkedOnce = true;
		}
    }

    void rankCase(int i) {
        // The score is cut into bands of ten by integer division: 57 becomes 5, which picks
        // "Tourist", and anything from 260 up falls to the default.
        i /= 10;
        switch (i) {
            case 0:
                rankSet("Bum");
                break;
            case 1:
                rankSet("Hobo");
                break;
            case 2:
                rankSet("Hiker");
                break;
            case 3:
                rankSet("Gypsy");
                break;
            case 4:
                rankSet("Commuter");
                break;
            case 5:case 6:
                rankSet("Tourist");
                break;
            case 7:case 8:
                rankSet("Sight\nSeer");
                break;
            case 9: case 10:
                rankSet("Nomad");
                break;
            case 11: case 12:
                rankSet("Sailer");
                break;
            case 13: case 14:
                rankSet("Navigator");
                break;
            case 15: case 16: case 17:
                rankSet("Voyager");
                break;
            case 18: case 19: case 20:
                rankSet("Trekker");
                break;
            case 21: case 22: case 23: case 24: case 25:
                rankSet("Explorer");
                break;
            default:
                rankSet("Space\nPioneer");
                break;
        }
    }

    public void rankSet(string s) {
        PlayerPrefs.SetString("CurRank", s);
        // TopRank changes only when this run beats the stored high score.
        if (currentScore > highScore) {
            PlayerPrefs.SetString("TopRank", s);
        }
    }

}
