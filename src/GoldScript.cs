using UnityEngine;

public class GoldScript : MonoBehaviour {

    public GameObject popupText;
    MainGame mainGameScript;
	public GameObject effect;
	
	// Use this for initialization
	void Start () {
		// Looked up once, from the object named "Scripts"; if it has no MainGame, the rock hit
		// below throws on mainGameScript.
		mainGameScript = GameObject.Find("Scripts").GetComponent<MainGame>();
	}
	
	void OnTriggerEnter (Collider collider) {
		// Only colliders tagged "Rock" collect the gold; any other trigger contact is ignored.
		if (collider.gameObject.tag.Equals ("Rock")) { 	
			if (effect != null) {
				Instantiate (effect, this.gameObject.transform.position, Quaternion.Euler(90f, 0, 0));
			}
			mainGameScript.Score += GameSettings.ROCK_HIT_GOLD_SCORE;
			mainGameScript.RockHitGold();
            CreateScorePopup((int)GameSettings.ROCK_HIT_GOLD_SCORE);
            
			// Removing the gold ends its part once it has scored.
			Destroy (this.gameObject);
		}
	}
    void CreateScorePopup(int score)
    {
        // Spawn the popup one unit above the gold.
        Vector3 popupSpawnPos = new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y + 1, this.gameObject.transform.position.z);
        Vector3 toTarget = popupSpawnPos - Camera.main.transform.position;
        // Aims the popup's forward axis along the line from the camera to the spawn point.
        Quaternion lookRotation = Quaternion.LookRotation(toTarget) * Quaternion.Euler(180f, 180f, 180);
        GameObject popupTextObject = (GameObject)Instantiate(popupText, popupSpawnPos, lookRotation);
        popupTextObject.GetComponent<TextMesh>().text = score.ToString();
    }
	// Update is called once per frame
	void Update () {
	
	}
}
