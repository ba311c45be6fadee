/*
 * Runs a demo scene through an IMGUI panel that F1 shows and hides. Its buttons call into
 * RandomCityGenerator, while this class switches the skybox, main light and terrain between day,
 * night and space setups. CurrentDemoMode decides whether day and night can be cycled. The mode
 * button flips the mode, applies the matching environment, and then tells the generator to change
 * its environment. After a size or grid change, the camera moves to one of three fixed local
 * positions chosen by the generator's CurrentSize.
 */
using UnityEngine;

public class SciFiCityDemoController : MonoBehaviour {

	public RandomCityGenerator MainCityGenerator;
	
	public DemoModeTypes CurrentDemoMode = DemoModeTypes.GroundCityMode;
	
	public bool ShowGUI;
	public bool ShowCycleDayNightButton;
	public bool ShowChangeCityColorButton;
	public bool ShowRandomizeButton;
	public bool ShowCityLayoutString = false;
	public bool ShowChangeCityWidthButton;
	public bool ShowChangeCityHeightButton;
	public bool ShowChangeCitySizeButton;
	public bool ShowChangeDemoModeButton;
	public bool ShowChangeLayoutGridSizeButton;
	
	public Camera DemoCamera;
	
	public Material DaySkyboxMaterial;
	public Material NightSkyboxMaterial;
	
	public Light MainSceneLight;
	
	public GameObject TerrainGO;
	public Material SpaceSkyboxMaterial;
	/// <summary>
	/// The camera offsets grow outward and upward from Small to Large.
	/// </summary>
	private Vector3 smallCamPosition = new Vector3(7.0f, 1.0f, -7.0f);
	private Vector3 mediumCamPosition = new Vector3(10.0f, 2.0f, -10.0f);
	private Vector3 largeCamPosition = new Vector3(13.0f, 3.0f, -13.0f);
	[HideInInspector]public bool IsDaytime = true;
	public float NightLightIntensity = 0.2f;
	public Color NightLightColor = Color.blue;
	public float DayLightIntensity = 1.0f;
	public Color DayLightColor = Color.yellow;
	public float SpaceLightIntensity = 1.0f;
	public Color SpaceLightColor = Color.yellow;
	
	public GUIStyle demoGUIStyle;
	
	public string packageNameLabel = "Mega Sci-Fi City Package ";
	public string versionLabel = " v1.5";
	public string packageCreatorLabel = "Created by, Sample Studio";
	
	/// <summary>
	/// Does nothing when no camera is assigned or the size is not one of the three listed.
	/// </summary>
	void UpdateCameraPosition(SizeTypes currentSizeType){
		if(DemoCamera != null){
			if(currentSizeType == SizeTypes.Small){
				DemoCamera.transform.localPosition = smallCamPosition;
			} else if(currentSizeType == SizeTypes.Medium){
				DemoCamera.transform.localPosition = mediumCamPosition;
			} else if(currentSizeType == SizeTypes.Large){
				DemoCamera.transform.localPosition = largeCamPosition;
			}
		}
	}
	
	/// <summary>
	/// Outside ground mode this does nothing, and IsDaytime is not updated either. A null skybox or
	/// light keeps the current setting.
	/// </summary>
	void CycleDayNight(bool isDaytime){
		
		if(CurrentDemoMode == DemoModeTypes.GroundCityMode){	
			IsDaytime = isDaytime;
			if(IsDaytime){			
				if(DaySkyboxMaterial != null){
					RenderSettings.skybox = DaySkyboxMaterial;
				}
				
				if(MainSceneLight != null){
					MainSceneLight.intensity = DayLightIntensity;
					MainSceneLight.color = DayLightColor;
				}
				
			} else{
				
				if(NightSkyboxMaterial != null){
					RenderSettings.skybox = NightSkyboxMaterial;
				}
				
				if(MainSceneLight != null){
					MainSceneLight.intensity = NightLightIntensity;
					MainSceneLight.color = NightLightColor;
				}
				
			}
		}
		
	}
	
	/// <summary>
	/// Ground mode must already be set before this call, because CycleDayNight does nothing
	/// otherwise; OnGUI switches the mode first for this reason.
	/// </summary>
	void ChangeToGround(){
		CycleDayNight(true);
		
		if(TerrainGO != null && TerrainGO.activeSelf == false){
			TerrainGO.SetActive(true);
		}
	}
	/// <summary>
	/// Space has its own light values and leaves IsDaytime unchanged, so returning to ground always
	/// restores day.
	/// </summary>
	void ChangeToSpace(){
		if(SpaceSkyboxMaterial != null){
			RenderSettings.skybox = SpaceSkyboxMaterial;
		}
		if(MainSceneLight != null){
			MainSceneLight.intensity = SpaceLightIntensity;
			MainSceneLight.color = SpaceLightColor;
		}
		if(TerrainGO != null && TerrainGO.activeSelf == true){
			TerrainGO.SetActive(false);
		}
	}
	
	
	// Use this for initialization
	void Start () {
		CycleDayNight(true);
	}
	
	void HandleInput(){
		
		if(Input.GetKeyUp(KeyCode.F1)){
			ShowGUI = !ShowGUI;
		}
	}
	void OnGUI(){
		
		if(ShowGUI){
			GUI.Label (new Rect (10, 10, 250, 50), packageNameLabel + versionLabel + "\n" + packageCreatorLabel, demoGUIStyle);
			
			if(ShowCityLayoutString && MainCityGenerator != null){
				// This label shares the header's origin at (10,10), so the layout text draws over
				// the package label.
				GUI.Label (new Rect (10, 10, 400, 400), MainCityGenerator.CityLayoutString);
			}
			
			//If we have a ground city, we can cycle the day/night states
			if(CurrentDemoMode == DemoModeTypes.GroundCityMode){
				// The button rows sit 35 pixels apart, starting at y = 80.
				if (ShowCycleDayNightButton && GUI.Button (new Rect (10,80,180,30), "Cycle Day/Night")) {
					CycleDayNight(!IsDaytime);
				}
			}
			
			if(MainCityGenerator != null){
				if(ShowRandomizeButton){
					if (GUI.Button (new Rect (10,115,180,30), "Randomize City Layout")) {
						MainCityGenerator.GenerateRandomCity();
					}
				}
				
				if(ShowChangeCityColorButton){
					if (GUI.Button (new Rect (10,150,180,30), "Change City Color: " + MainCityGenerator.CurrentCityColor.ToString())) {
						MainCityGenerator.CycleCityColor();
					}
				}
				
				if(ShowChangeCitySizeButton){
					if (GUI.Button (new Rect (10,185,180,30), "Change Scale: " + MainCityGenerator.CurrentSize.ToString())) {
						MainCityGenerator.ChangeSize();
						// The camera is placed after ChangeSize, so it uses the new size.
						UpdateCameraPosition(MainCityGenerator.CurrentSize);
					}
				}
				
				if(ShowChangeDemoModeButton){
					if (GUI.Button (new Rect (10,220,180,30), "Environment: " + MainCityGenerator.CurrentEnvironment.ToString())) {
						
						//Change the demo mode
						if(CurrentDemoMode == DemoModeTypes.GroundCityMode){
							CurrentDemoMode = DemoModeTypes.SpaceCityMode;
						} else if(CurrentDemoMode == DemoModeTypes.SpaceCityMode){
							CurrentDemoMode = DemoModeTypes.GroundCityMode;
						}	
						
						//Handle the environment change
						if(CurrentDemoMode == DemoModeTypes.GroundCityMode){
							ChangeToGround();
						} else if(CurrentDemoMode == DemoModeTypes.SpaceCityMode){
							ChangeToSpace();
						}
						
						MainCityGenerator.ChangeEnvironment();
					}
					
				}

				if(ShowChangeLayoutGridSizeButton){
					if (GUI.Button (new Rect (10,255,180,30), "Layout Scale: " + MainCityGenerator.CurrentLayoutGridSize.ToString())) {
						MainCityGenerator.CycleSquareDimensions();
						UpdateCameraPosition(MainCityGenerator.CurrentSize);
					}
				}
			}
			
		}
	}
	
	
	void Update(){
		if(MainCityGenerator != null){
			// F1 is only read while a generator is assigned, so without one the panel keeps its
			// Inspector visibility.
			HandleInput();
		}
	}
}
