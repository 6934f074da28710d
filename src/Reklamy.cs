/*
 * Keeps one ad manager alive across scenes, which initializes the ads service once and shows at
 * most one ad per 30 seconds.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class Reklamy : MonoBehaviour {

	private bool reklama=false;

	public static Reklamy instance{get;private set;}
	public static Reklamy Instance{get{return instance;}}

	public string gameId="YOUR_GAME_ID";

	void Awake(){
		if (instance!=null && instance!=this){
			// A duplicate destroys its whole root object, not just this component.
			Destroy(this.transform.root.gameObject);
		}else{
		instance=this;
		DontDestroyOnLoad(this.transform.root.gameObject);

		if (Advertisement.isSupported) {
			Advertisement.Initialize (gameId, false);
		}
		}
	}
	public void reklam(){
		if (reklama)return;
		if (Advertisement.IsReady()){
			Advertisement.Show()	;
			reklama=true;

			// Scheduled only after an ad was shown, so no earlier reset cuts its 30 seconds short.
			Invoke("ReklamaON",30);
		}
		
	}
	void ReklamaON(){
		print("ReklamaON");
		reklama=false;
	}
	void OnLevelWasLoaded(int level){
	}
	
}
