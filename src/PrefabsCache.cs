/*
 * Keeps one holder of dialog and overlay prefab references that survives scene loads. Callers
 * reach it through instance, which spawns the holder from the Resources prefab on first use. Awake
 * keeps the first copy and destroys any later ones.
 */
using UnityEngine;

//---------------------------------------
//
//          PREFAB CACHE
//
//---------------------------------------
public class PrefabsCache : MonoBehaviour {

	//singleton
	static PrefabsCache m_instance;

	//prefabs
	public Scoreboard scoreboardPrefab;
	public ActivityIndicator activityIndicatorPrefab;
	public MessageDialog messageDialogPrefab;
	public ReviveDialog reviveDialogPrefab;
	public PauseMenu pauseMenuPrefab;
	public GameOverDialog gameOverDialogPrefab;
	public Tutorial tutorialPrefab;
	public Tutorial2 tutorial2Prefab;
	public YetiAds yetiAdsPrefab;
	public StoreDialog storeDialogPrefab;
	public OfferDialog offerDialogPrefab;
	public ComboText comboTextPrefab;


	//get singleton
	public static PrefabsCache instance {
		get {
			return load();
		}
	}

	//force a load if needed
	public static PrefabsCache load() {
		// Unity's null check also treats a destroyed holder as missing, so a new one is spawned.
		if(!m_instance) {
			GameObject obj = Instantiate( (GameObject)Resources.Load("PrefabsCache", typeof(GameObject)));
			obj.name = "PrefabsCache";
			m_instance = obj.GetComponent<PrefabsCache>();
		}
		return m_instance;
	}

	//initialize the singleton
	void Awake() {
		if(m_instance == null) {
			m_instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}

}
