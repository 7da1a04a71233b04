/*
 * Builds the scene's players when it loads. In a level, it either swaps the placeholder tagged
 * Player for a native or cardboard prefab, or, with two or more players in the MultiplayerSettings
 * parameter, strips single-player content and spawns one split-screen player and HUD per slot.
 * Outside a level, it may swap in a cardboard spectator. Spawning runs in Awake, ahead of Start's
 * graphics setup and its level-only quality and input setup. The multiplayer path ends by handing
 * the player transforms to a new MultiplayerMode node.
 */
using MarsExtraction.Game.Multiplayer;
using UnityEngine;
using InControl;

	public sealed class GameManager : MonoBehaviour {
        /// <summary>
        /// Cached from LevelManager in Awake; Start reads it to decide whether quality and input
        /// setup run.
        /// </summary>
        private bool _isLevel = false;

        #region Graphics
        
        [Header("Graphics")]
        [SerializeField]
	    private Zennetix.Toolbox.Graphics.AutoMobileShaderSwitch _mediumShaderSwitcher;
	    [SerializeField]
	    private Zennetix.Toolbox.Graphics.AutoMobileShaderSwitch _lowShaderSwitcher;

        #endregion

        #region Input

        [Header("Input")]
	    [SerializeField]
        private TouchManager _touchManager;
 	    #endregion

        #region Player Spawn

        [Header("Players")]
        [SerializeField]
        private GameObject _nativePlayer;
        [SerializeField]
        private GameObject _cardboardPlayer;
        [SerializeField]
        private GameObject _cardboardSpecatator;

        #endregion
        #region UI

        [Header("UI")]
        public GameObject uiPrefab = null;
        public string GameCanvasName = "Game Canvas";
        public string PlayerCanvasName = "Player Canvas";

        #endregion
        private void Awake() {
            _isLevel = LevelManager.IsLevel();
			// Read before the level check; its PlayerCount picks the single-player or local
			// multiplayer path.
			MultiplayerSettings multiplayerData = LevelManager.GetParam<MultiplayerSettings>("MultiplayerSettings");
            if (_isLevel) {
				// Counts of 0 and 1 both take the single-player path.
				if(multiplayerData.PlayerCount < 2)
				{
	                SpawnPlayer();
				}
				else
				{
					SetupLocalMultiplayerMode(multiplayerData);
				}
            } else {
                SpawnSpectator();
            }
        }

        private void Start() {
            SetupGraphics();

            if (_isLevel) {
				SetupQuality();
                SetupInput();
            }
        }

		/// <summary>
		/// Keeps index 0 of the Player-tagged objects and destroys every other one immediately, so
		/// lookups later in the same frame only find the survivor. Returns null when nothing is
		/// tagged Player.
		/// </summary>
		private GameObject GetFirstPlayerAndRemoveOther()
		{
			var allPlayers = GameObject.FindGameObjectsWithTag("Player");
            var count = allPlayers.Length;
            GameObject previousInstance = null;
			
            if(count > 0)
			{	
                for (int i = 1 ; i < count ; i++)
					DestroyImmediate(allPlayers[i]);
					
                previousInstance = allPlayers[0];
			}
			
			return previousInstance;
		}

        /// <summary>
        /// Replaces the placeholder player, keeping its position and rotation, with the native
        /// prefab, or the cardboard prefab when cardboard is enabled, then names it Player and
        /// activates it. It then removes the UI scalers, resizers, multiplayer end screen and
        /// multiplayer stats from the game canvas. Returns null and changes nothing when no
        /// Player-tagged object exists.
        /// </summary>
        public GameObject SpawnPlayer() {

            var previousInstance = GetFirstPlayerAndRemoveOther();

            if (previousInstance != null) {
                var pos = previousInstance.transform.position;
                var rot = previousInstance.transform.rotation;
                // Destroyed immediately rather than at frame end, so the old and new objects
                // tagged Player never exist together.
                DestroyImmediate(previousInstance);
				previousInstance = null;
                var prefab = _nativePlayer;

                if (GameVRSettings.HasGoogleCardboardEnabled()) {
                    prefab = _cardboardPlayer;
                }

				previousInstance = Instantiate(prefab, pos, rot) as GameObject;
                previousInstance.name = "Player";
                previousInstance.transform.position = pos;
                previousInstance.transform.rotation = rot;

                if (!previousInstance.activeSelf) {
                    previousInstance.SetActive(true);
                }
				
                var gameCanvas = GameObject.Find(GameCanvasName);
				
				var allScalers = gameCanvas.GetComponentsInChildren(typeof(UIRectScaler));
				for(int i = 0, l = allScalers.Length ; i < l ; i++)
					Destroy(allScalers[i]);
				
				var allResizers = gameCanvas.GetComponentsInChildren(typeof(UIResizer));
				for(int i = 0, l = allResizers.Length ; i < l ; i++)
					Destroy(allResizers[i]);
				
				var multiEnd = gameCanvas.GetComponentInChildren(typeof(UIEndMultiplayer));
				Destroy(multiEnd.gameObject);
				
				var multiStats = gameCanvas.GetComponentInChildren(typeof(UIMultiplayerStats));
				Destroy(multiStats.gameObject);
			}

			return previousInstance;
        }

        /// <summary>
        /// Works only when cardboard is both supported and enabled in prefs; it then swaps the
        /// placeholder player for the cardboard spectator at the same pose, and otherwise returns
        /// null.
        /// </summary>
        private GameObject SpawnSpectator() {
            if (!GameVRSettings.HasGoogleCardboardSupport() || !GamePrefs.settings.CardboardEnabled)
                return null;

			var previousInstance = GetFirstPlayerAndRemoveOther();

            if (previousInstance != null) {
                var pos = previousInstance.transform.position;
                var rot = previousInstance.transform.rotation;
                Destroy(previousInstance);

                previousInstance = Instantiate(_cardboardSpecatator, pos, rot) as GameObject;
                if (!previousInstance.activeSelf) {
                    previousInstance.SetActive(true);
                }
            }

			return previousInstance;
        }

		/// <summary>
		/// Turns the loaded level into a local split-screen match. It removes the single player,
		/// enemies, spawn points, bonuses, player canvas and occlusion culler, tells interactive
		/// objects multiplayer began, destroys level-end spawn points and lets GameLevelManager
		/// trim the level. InputNames and PlayerNames need PlayerCount entries, and
		/// Multiplayer_SpawnPoints needs that many children, child i being player i's spawn pose.
		/// </summary>
		private void SetupLocalMultiplayerMode(MultiplayerSettings multiplayerData)
		{
			DestroyImmediate(GameObject.FindWithTag("Player"));
			DestroyImmediate(GameObject.Find("Enemies"));
			DestroyImmediate(GameObject.Find("SpawnPoints"));
			DestroyImmediate(GameObject.Find("Bonus"));
			DestroyImmediate(GameObject.Find(PlayerCanvasName));
			DestroyImmediate(FindObjectOfType<Zennetix.Toolbox.Graphics.SimpleOclusionCulling>());
			
			// Remove all progression objects
			var interactiveObjs = FindObjectsOfType<MarsExtraction.Objects.InteractiveObject>();
			
			for(int i = 0, l = interactiveObjs.Length ; i < l ; i++)
				interactiveObjs[i].MultiplayerStarted();
			
			// Remove SpawnPoints to Exit the Multiplayer Mode
			var allSpawnPoints = FindObjectsOfType<SpawnPoint>();
			
			for(int i = 0, l = allSpawnPoints.Length ; i < l ; i++)
			{
				if(allSpawnPoints[i].isLevelEnd)
					Destroy(allSpawnPoints[i].gameObject);
			}
			
			// With games mode
			var gameMan = FindObjectOfType<GameLevelManager>();
			gameMan.PrepareMultiplayerMode();
			
			// Cardboard and minimap are switched off in the prefs object before any player is
			// created.
			GamePrefs.settings.CardboardEnabled = false;
			GamePrefs.settings.MinimapEnabled = false;
			
			GameObject obj = null;
			GameObject objCanvas = null;
			var allEndLevels = default(UIEndLevel[]);
			var resizer = default(UIResizer);
			var canvasPlayerIndex = default(UIPlayerIndexSetting);
			var canvasRects = default(UIRectScaler[]);
			var pl = default(Player);
			var objT = default(Transform);
			var objs = new Transform[multiplayerData.PlayerCount];
			var inputName = string.Empty;
			var screenRect = new Rect();
			var splitVertical = multiplayerData.SplitMethod == MultiplayerSettings.ScreenSplitMethod.Vertical;
			
			var gameUI = GameObject.Find(GameCanvasName);
			
			// Multiplayer Spawn points
			var mspContainer = GameObject.Find("Multiplayer_SpawnPoints");
			
			// Sets each player's rect size. Two players split vertically get 0.5 by 1.0 (side by
			// side), and split horizontally get 1.0 by 0.5 (stacked). Three or four players get
			// 0.5 by 0.5 quarters.
			if(multiplayerData.PlayerCount == 2) {
				screenRect.width = splitVertical ? 0.5f : 1.0f;
				screenRect.height = splitVertical ? 1.0f : 0.5f;
			} else {
				screenRect.width = 0.5f;
				screenRect.height = 0.5f;
			}
			
			for(int i = 0 ; i < multiplayerData.PlayerCount ; i++) {
				inputName = multiplayerData.InputNames[i];
				
				// Quarter origins are player 0 at (0,0), 1 at (0.5,0), 2 at (0.5,0.5) and 3 at
				// (0,0.5). With two players, a vertical split puts player 0 at (0,0) and player 1
				// at (0.5,0); a horizontal split puts player 0 at (0,0.5) and player 1 at (0,0).
				if(multiplayerData.PlayerCount > 2) {
					screenRect.x = i == 0 || i == 3 ? 0.0f : 0.5f;
					screenRect.y = i == 0 || i == 1 ? 0.0f : 0.5f;
				} else {
					if(i == 0) {
						screenRect.x = 0.0f;
						screenRect.y = splitVertical ? 0.0f : 0.5f;
					} else {
						screenRect.x = splitVertical ? 0.5f : 0.0f;
						screenRect.y = 0.0f;
					}
				}
				
				objT = mspContainer.transform.GetChild(i);
				
				// Create Player
				obj = Instantiate(_nativePlayer, objT.position, objT.rotation) as GameObject;
				obj.name = multiplayerData.PlayerNames[i];
				
				if(!obj.activeSelf)
					obj.SetActive(true);
				
				pl = obj.GetComponent(typeof(Player)) as Player;
				// Player i receives its slot index, input name and rect.
				pl.SetMultiplayerMode(i, inputName, screenRect);
				objs[i] = obj.GetComponent(typeof(Transform)) as Transform;
				// Removes each spawned player's AudioListener, since Unity expects a single active
				// listener in a scene.
				Destroy(pl.GetComponentInChildren(typeof(AudioListener)));
				
				// Create Player HUD
				objCanvas = Instantiate(uiPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				// Each HUD becomes a child of the game canvas named Player_Canvas_i, is given its
				// player index, and has its rect scalers shrunk to 0.6.
				objCanvas.transform.SetParent(gameUI.transform);
				objCanvas.name = string.Format("Player_Canvas_{0}", i);
				
				// Disable Fade In/Out
				allEndLevels = gameUI.GetComponentsInChildren<UIEndLevel>();
				for(int l = 0, e = allEndLevels.Length ; l < e ; l++)
					Destroy(allEndLevels[l].gameObject);
				
				canvasPlayerIndex = objCanvas.GetComponent(typeof(UIPlayerIndexSetting)) as UIPlayerIndexSetting;
				canvasPlayerIndex.SetPlayerIndex(i);
				
				canvasRects = objCanvas.GetComponentsInChildren<UIRectScaler>();
				for(int l = 0, e = canvasRects.Length ; l < e ; l++) 
					canvasRects[l].Scale(0.6f, 0.6f);
				
				// Computes HUD placement in pixels, offset by a quarter screen along the split
				// axis; Screen.width / 4 is integer division. Example at 1920x1080 with four
				// players, for player 1 with rect (0.5,0,0.5,0.5): width 960, height 540, x = 960
				// - 480 = 480, y = 0 - 270 = -270.
				var width = screenRect.width * Screen.width;
				var height = screenRect.height * Screen.height;
				var x = (screenRect.x * Screen.width) - (Screen.width / 4);
				var y = screenRect.y * Screen.height;
				
				// A two-player horizontal split shifts y instead of x. At 1920x1080, player 0 gets
				// x 0, y 540 - 270 = 270, and size 1920 by 540.
				if(multiplayerData.PlayerCount == 2) {
					if(!splitVertical) {
						x = screenRect.x * Screen.width;
						y = (screenRect.y * Screen.height) - (Screen.height / 4);
					} else {
						x = (screenRect.x * Screen.width) - (Screen.width / 4);
						y = screenRect.y * Screen.height;
					}
				}
				
				if(multiplayerData.PlayerCount > 2)
					y -= (Screen.height / 4);
				
				resizer = objCanvas.GetComponentInChildren(typeof(UIResizer)) as UIResizer;
				resizer.SetSize(x, y, width, height);
			}
			
			// The new MultiplayerMode node receives the match settings and the player transforms
			// in slot order.
			var multiGO = new GameObject("MultiplayerNode");
			var multi = multiGO.AddComponent(typeof(MultiplayerMode)) as MultiplayerMode;
			multi.SetGameMode(multiplayerData.Mode, multiplayerData.GameTime, multiplayerData.Frags, multiplayerData.PlayerCount);
			multi.SetPlayers(objs);

			// The settings parameter is deleted once it has been used here.
			LevelManager.DeleteParam("MultiplayerSettings");
		}

        /// <summary>
        /// Applies to every scene: vsync every frame and a 60 fps target. In VR outside a level,
        /// every post effect except ScreenOverlay is disabled.
        /// </summary>
        private void SetupGraphics() {
			QualitySettings.vSyncCount = 1;
			Application.targetFrameRate = 60;

            if (GameVRSettings.VRModeEnabled() && !LevelManager.IsLevel()) {
                var pe = FindObjectsOfType<UnityStandardAssets.ImageEffects.PostEffectsBase>();
                for (int i = 0, l = pe.Length; i < l; i++) {
                    if (pe[i] is UnityStandardAssets.ImageEffects.ScreenOverlay)
                        continue;

                    pe[i].enabled = false;
                }
            }
        }

        /// <summary>
        /// Acts only below High quality. It enables whichever of the medium or low shader switchers
        /// matches the setting, then destroys both components at frame end. Every scene Light is
        /// disabled for Medium as well as Low.
        /// </summary>
        private void SetupQuality() {
			var settingsShaderQuality = GamePrefs.settings.ShaderQuality;
			
			if(settingsShaderQuality != MarsExtraction.GameSettings.ShaderQualityLevel.High) {
				// Shader Quality
				_mediumShaderSwitcher.enabled = settingsShaderQuality == MarsExtraction.GameSettings.ShaderQualityLevel.Medium;
				_lowShaderSwitcher.enabled = settingsShaderQuality == MarsExtraction.GameSettings.ShaderQualityLevel.Low;
				
				Destroy(_mediumShaderSwitcher);
				Destroy(_lowShaderSwitcher);
				
				// Disable Lights with very low settings
				var lights = FindObjectsOfType<Light>();
				foreach(var light in lights)
				    light.enabled = false;
			}
        }
        /// <summary>
        /// With touch controls, the cursor stays free and visible and the touch manager is on.
        /// Otherwise the cursor is locked and hidden, and touch is off.
        /// </summary>
        void SetupInput() {
			bool useTouchScreen = MarsExtraction.Input.InputHelper.MustUseTouchControls;
			
            Cursor.lockState = useTouchScreen ? CursorLockMode.None: CursorLockMode.Locked;
            Cursor.visible = useTouchScreen;
            
            _touchManager.enabled = useTouchScreen;
            _touchManager.controlsEnabled = useTouchScreen;
			
			if(useTouchScreen) {
				// With touch controls, the InControl keyboard/mouse device is detached by its
				// name. The list shrinks on detach, so it is walked from the end.
				var deviceName = "Keyboard/Mouse";
				
				for(int i = InputManager.Devices.Count - 1 ; i >= 0 ; i--) {
					if(InputManager.Devices[i].Name == deviceName)
						InputManager.DetachDevice(InputManager.Devices[i]);
				}
			}
        }
    }
