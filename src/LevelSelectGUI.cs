/*
 * Builds the level select list for a chosen world and starts a race from it. A world button calls
 * SetupLevelsForWorld, which loads that world's JSON from Resources into WorldData, rebuilds one
 * slide per level from a template and selects the first slide. OnGoRaceClicked spends one fame
 * through FameManager and loads the world's scene, handing over the selected level index through
 * PlayerPrefs. The selected slide and the four inspector colors are shared by the selection and
 * color reset methods.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// One level entry of a world's JSON, filled by Json.NET matching field names; comingSoon turns the
/// slide into a locked, unclickable entry.
/// </summary>
public class LevelData
{
    public int levelIndex;
    public string displayName;
    public string packedSpritePreview;
    public bool comingSoon;
}
public class LevelSelectGUI : MonoBehaviour 
{
    public const string LEVEL_TO_LOAD_KEY = "Level To Load";
    private const string WORLD_DATA_BASE_PATH = "Levels/";
    private const string VEGAS_JSON = "VegasLevels";
    private const string JAPAN_JSON = "JapanLevels";
    private const string HAWAII_JSON = "HawaiiLevels";

	public enum World{Vegas, Japan, Hawaii};
 
	[SerializeField] private UIScrollView levelSelectScrollView;
	[SerializeField] private UIGrid levelSelectGrid;
    [SerializeField] private LevelSelectSlide slideTemplate;
	[SerializeField] private UILabel worldLabel;
	[SerializeField] private MainMenuSorter mainMenuSorter;   
    [SerializeField] private ModelPreview modelPreview;		

    // Background colors for the current level sprite selector
	[SerializeField] private Color regularColor;
	[SerializeField] private Color onSelectColor;
	[SerializeField] private Color onHoverColor;
    [SerializeField] private Color selectedColor;

    private World worldLoaded;
	private WorldData currentWorld;
    private bool pendingLoad = false;
	private List<LevelSelectSlide> currentSlides = new List<LevelSelectSlide>();
	private LevelSelectSlide selectedSlide;

    public void LoadVegasLevels(){SetupLevelsForWorld(World.Vegas);}
    public void LoadJapanLevels(){SetupLevelsForWorld(World.Japan);}
    public void LoadHawaiiLevels(){SetupLevelsForWorld(World.Hawaii);}

    /// <summary>
    /// Maps a world to the scene to load; only Vegas has a scene, and an empty string means the
    /// world cannot be raced.
    /// </summary>
    private static string GetLevelString(World world)
    {
        switch(world)
        {
            case World.Vegas:
                return "MainDesert";
            case World.Japan:
                return string.Empty;
			case World.Hawaii:
				return string.Empty;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Builds a Resources path without extension, for example Japan gives Levels/JapanLevels. An
    /// unknown value logs an error and returns just Levels/.
    /// </summary>
    private static string GetJsonPath(World world)
	{
		string jsonPath = WORLD_DATA_BASE_PATH;
		switch(world)
		{
		case World.Vegas:
			jsonPath += VEGAS_JSON;
			return jsonPath;
		case World.Japan:
			jsonPath += JAPAN_JSON;
			return jsonPath;
		case World.Hawaii:
			jsonPath += HAWAII_JSON;
			return jsonPath;
		default:
			Debug.LogError("World not found!");
			return jsonPath;
		}
	}

    /// <summary>
    /// A world with no scene (Japan, Hawaii) loads nothing. Race energy is checked next; when none is
    /// left, the buy panel opens and nothing loads. The chosen index travels to the race scene
    /// through PlayerPrefs.
    /// </summary>
    public void OnGoRaceClicked()
    {
        // The || short-circuits, so CheckFame, which spends fame, runs only for worlds that have a
        // scene.
        if(GetLevelString(worldLoaded) == string.Empty || !CheckFame())
        {
            return;
        }

        // selectedSlide is set when a world's list is built, so a world must have been set up
        // before this runs.
        PlayerPrefs.SetInt(LEVEL_TO_LOAD_KEY,selectedSlide.levelIndex);
        Application.LoadLevel(GetLevelString(worldLoaded));
    }

    private bool CheckFame()
    {
        FameManager fmInstance = FameManager.Instance;
        if(!fmInstance.IsFameAvailable())
        {
            BuyMoreFame.Instance.BringInPanel();
            return false;
        }

        // The return value is not needed here, because IsFameAvailable has already confirmed at
        // least one point. Spending from a full count also starts FameManager's refill clock.
        fmInstance.SpendFame(1);

        return true;
    }

	private void SetupLevelsForWorld(World world)
	{
        worldLoaded = world;
        // The JSON must exist at that path; a missing asset leaves json null and the next line
        // throws.
        TextAsset json = Resources.Load(GetJsonPath(world)) as TextAsset;
        currentWorld = JsonConvert.DeserializeObject<WorldData>(json.text);

        Debug.Log("World: " + currentWorld.worldName + " successfully deserialized! It has: " 
            + currentWorld.levelData.Count + " levels.");

        RefreshScrollView();
        mainMenuSorter.WorldSelectToLevelSelect();        
	}

    private void OnLevelSelectButtonHit(GameObject sender)
    {
        // Reset selection color on previous selector
        if(selectedSlide != null)
        {
            // The previous slide's sprite goes back to regularColor, and all buttons get their
            // normal colors again, because selection overwrote the chosen button's colors.
            selectedSlide.levelPreivewSprite.color = regularColor;
            ResetSlideColors();
        }

        selectedSlide = sender.GetComponent<LevelSelectSlide>();

        selectedSlide.button.enabled=false;
        selectedSlide.button.enabled=true;

        // All three button states use selectedColor, so hovering or pressing the selected slide
        // does not change its look.
        selectedSlide.levelPreivewSprite.color = selectedColor;
        selectedSlide.button.defaultColor = selectedColor;
        selectedSlide.button.hover = selectedColor;
        selectedSlide.button.pressed = selectedColor;
   }

	private void RefreshScrollView()
	{
        worldLabel.text = currentWorld.worldName;
        ClearCurrentSlides();
        PopulateLevelScrollList();
        // The first slide is selected automatically, so every world needs at least one level or
        // this index throws.
        OnLevelSelectButtonHit(currentSlides[0].gameObject);
    }

	private void PopulateLevelScrollList()
	{
        // The character preview is refreshed each time the list is rebuilt, showing the currently
        // equipped character and hat.
        SetupCharPreview();

		for(int i=0;i<currentWorld.levelData.Count;i++)
		{
			LevelData data = currentWorld.levelData[i];

			GameObject go = Instantiate(slideTemplate.gameObject, 
				levelSelectGrid.transform.position, levelSelectGrid.transform.rotation);
			// Assigning transform.parent keeps world scale, so localScale is reset to one
			// afterwards to match the grid's scale.
			go.transform.parent = levelSelectGrid.transform;
			go.transform.localScale = Vector3.one;
            go.name = i.ToString() + " Level Button";

            LevelSelectSlide levelSlide = go.GetComponent<LevelSelectSlide>();
            currentSlides.Add(levelSlide);

            UIEventListener eventListener = go.AddComponent<UIEventListener>();
            // UIEventListener passes the clicked GameObject, which OnLevelSelectButtonHit uses to
            // find the slide.
            eventListener.onClick += OnLevelSelectButtonHit;

            levelSlide.levelIndex = data.levelIndex;
            // The shown number is the 1-based list position, for example 3 for the third entry.
            // levelIndex from the JSON is what gets stored for loading.
            levelSlide.trackNumber.text = (i+1).ToString();
            levelSlide.levelDisplayName = data.displayName;
            levelSlide.fullPreviewSpriteString = data.packedSpritePreview;
            levelSlide.levelPreivewSprite.spriteName = data.packedSpritePreview;
            levelSlide.dragScrollView.scrollView = levelSelectScrollView;

            // A coming-soon slide gets its overlay, loses its click handler and has its UIButton
            // and UIPlaySound destroyed, so it cannot be selected or play a click sound.
            if(data.comingSoon)
            {
                NGUITools.SetActive(levelSlide.comingSoonOverlay.gameObject,true);
                eventListener.onClick -= OnLevelSelectButtonHit;

                Destroy(levelSlide.GetComponent<UIButton>());
                Destroy(levelSlide.GetComponent<UIPlaySound>());
            }
		}

        // New slides take the normal colors, and Reposition lays them out in the grid.
        ResetSlideColors();
        levelSelectGrid.Reposition();
	}

	/// <summary>
	/// Only the UIButton colors are reset; sprite colors are left for OnLevelSelectButtonHit to
	/// manage.
	/// </summary>
	private void ResetSlideColors()
	{
		foreach(LevelSelectSlide slide in currentSlides)
		{
			slide.button.defaultColor = regularColor;
			slide.button.hover = onHoverColor;
			slide.button.pressed = onSelectColor;
		}
	}

	private void SetupCharPreview()
	{
		string charPrefab = Store.Instance.GetCurrentCharacter().modelPrefab;
		string hatPrefab = Store.Instance.GetCurrentHat().modelPrefab;
		
		modelPreview.UpdateModelPreview(charPrefab, hatPrefab);
	}

    private void ClearCurrentSlides()
    {
        if(currentSlides.Count > 0)
        {
            for(int i=0;i<currentSlides.Count;i++)
            {
                Destroy(currentSlides[i].gameObject);
            }

            // The list is emptied as well, so the next populate starts indexing from the new first
            // slide.
            currentSlides.Clear();
        }
    }

    void Update()
    {
        // The grid is laid out again every frame, not only after it is rebuilt.
        levelSelectGrid.Reposition();
    }
}
