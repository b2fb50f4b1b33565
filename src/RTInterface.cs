/*
 * Drives the in-game HUD as a singleton. Start gathers the heart images and the level-panel
 * images. Each physics step, FixedUpdate first finds the player and the HUD widgets. Once both
 * exist, it redraws hearts, primary and secondary weapon text, potions and the hourglass sand.
 * lastHealthUpdate is shared by FixedUpdate, UpdateHearts and UpdateHealthBar, so hearts only
 * redraw when health changes. SetLevel is called from outside to show the level marks and reset
 * the hourglass warning.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RTInterface : Singleton<RTInterface>  {
    // Health
    private GameObject healthPanel;
  	/// <summary>
  	/// These are the hearts of the small panel, used while maxHealth fits in five hearts.
  	/// heartContainersBig is used above that.
  	/// </summary>
  	private List<GameObject> heartContainers;
	private List<GameObject> heartContainersBig;
	/// <summary>
	/// This holds the health value last drawn. -1 forces a redraw once a player is found.
	/// </summary>
	private float lastHealthUpdate;
    	
    /// <summary>
    /// UpdateHealthBar indexes these by fill: 0 full, 1 over half, 2 over a quarter, 3 any
    /// remainder, 4 empty. topHearts uses the same order from the eleventh heart on.
    /// </summary>
    public Sprite[] hearts;
	public Sprite[] topHearts;

    // Level interface
    public Sprite stone;
    /// <summary>
    /// For the first run, level n uses marks[n - 1]; from level 26 on, level n uses marks[n - 26].
    /// </summary>
    public Sprite[] marks;
    public Sprite rock;
    public Sprite rockSecondRun;
    /// <summary>
    /// These are the hourglass frames in order, and the last one means the par time has run out.
    /// </summary>
    public Sprite[] sand;

	// Equipment
    public BottleSprites[] bottles;
	
	private Text potionsText;
	private Image potionsBottle;
	
	private Text primaryWeaponName;
	private Text primaryWeaponResource;
	private Image primaryWeaponImage;
	
	private Text secondaryWeaponName;
	private Text secondaryWeaponAmmo;
	private Image secondaryWeaponImage;
    
    // PC
    private PlayerController playerController;
    
    private GameObject fallingSand;
    private Animator fallingSandAnim;
    /// <summary>
    /// This is set once the hourglass sound has started in the last ten seconds, so the sound is
    /// not restarted every step. SetLevel clears it.
    /// </summary>
    private bool timerLaunched;
    
  	private Image marksImage;
    private Image rockImage;
    private Image sandImage;

	void Start() {
		heartContainers = new List<GameObject>();
		heartContainersBig = new List<GameObject>();
		// The child order in the hierarchy is not trusted; both lists are sorted by name so index
		// 0 is the first heart drawn.
		foreach (Transform child in GameObject.Find("HealthPanel").transform) {
			heartContainers.Add(child.gameObject);
		}
		heartContainers.Sort(GameObjectSort);

		foreach (Transform child in GameObject.Find("HealthMorePanel").transform) {
			heartContainersBig.Add(child.gameObject);
		}
		heartContainersBig.Sort(GameObjectSort);

        rockImage = GameObject.Find("LevelPanel").transform.FindChild("Stone").gameObject.GetComponent<Image>();
		
        marksImage = GameObject.Find("LevelPanel").transform.FindChild("Stone/Marks").gameObject.GetComponent<Image>();
		// The marks start hidden until SetLevel is given a level other than -1.
		marksImage.color = Color.clear;

		sandImage = GameObject.Find("LevelPanel").transform.FindChild("Hourglass/Sand").gameObject.GetComponent<Image>();

		fallingSand = GameObject.Find("FallingSand");
	}
	
    /// <summary>
    /// Orders objects by name with null names first, using string.CompareTo. For example, "Heart10"
    /// sorts before "Heart2", so child names must sort alphabetically in display order.
    /// </summary>
    int GameObjectSort(GameObject x, GameObject y) {
        if  (x.name == null && y.name == null)
            return 0;
        else if (x.name == null)
            return -1;
        else if (y.name == null)
            return 1;
        else
            return x.name.CompareTo(y.name);
    }
    
    /// <summary>
    /// level is -1 to hide the marks, 1 to 25 for the first run, and 26 upward for the second run on
    /// the other rock. For example, level 27 shows marks[1] on rockSecondRun.
    /// </summary>
    public void SetLevel(int level) {
        if (!GameObject.Find("LevelPanel"))
            return;
        
        // Clearing the flag and stopping the sound lets the last-ten-seconds warning play again on
        // the new level.
        timerLaunched = false;
        GameObject.Find("LevelPanel").transform.FindChild("Hourglass").GetComponent<AudioSource>().Stop();
        
        if (level == -1) {
            marksImage.color = Color.clear;
        } else {
            marksImage.color = Color.white;
            
            if (level <= 25) {
                rockImage.sprite = rock;
                marksImage.sprite = marks[level - 1]; 
            } else {
                rockImage.sprite = rockSecondRun;
                marksImage.sprite = marks[level - 26]; 
            }
        }
    }

    void FixedUpdate() {
        // Until a player exists, nothing else is drawn. Setting lastHealthUpdate to -1 makes the
        // first real step redraw every heart.
        if (!playerController) {
            if (GameObject.FindWithTag("Player")) {
                playerController = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
            }

            lastHealthUpdate = -1;
            return;
        }

		// The widget lookups are done once and cached; they wait until a HealthPanel exists in the
		// scene.
		if (!healthPanel) {
            if (GameObject.Find("HealthPanel") == null) {
                return;
            }
            
			healthPanel = GameObject.Find("HealthPanel");
			potionsText = GameObject.Find("PotionsText").GetComponent<Text>();
			potionsBottle = GameObject.Find("PotionsImage").GetComponent<Image>();
			
			primaryWeaponName = GameObject.Find("PrimaryWeaponName").GetComponent<Text>();
			primaryWeaponResource = GameObject.Find("PrimaryWeaponResource").GetComponent<Text>();
			primaryWeaponImage = GameObject.Find("WeaponImage").GetComponent<Image>();
			
			secondaryWeaponName = GameObject.Find("SecondaryWeaponName").GetComponent<Text>();
			secondaryWeaponAmmo = GameObject.Find("SecondaryWeaponAmmo").GetComponent<Text>();
			secondaryWeaponImage = GameObject.Find("SecondaryImage").GetComponent<Image>();
		}
		
        UpdateHearts();
		
		WeaponController primaryWeapon = playerController.weaponController;
		primaryWeaponName.text = primaryWeapon.GetFullName();

		// A weapon with resource 0 shows no resource text.
		if (primaryWeapon.resource > 0) {
            if (playerController.canCount) {
                primaryWeaponResource.text =
                    primaryWeapon.currentResource + " / " + primaryWeapon.resource;
            } else {
                // Without counting, the text turns into words. For resource 10, a current value of
                // 9 gives "as new", while 8 is not above 8.0 and gives "sturdy", and 3 gives
                // "barely holding".
                if (primaryWeapon.currentResource > primaryWeapon.resource * 0.8f) {
                    primaryWeaponResource.text = "as new";
                } else if (primaryWeapon.currentResource > primaryWeapon.resource * 0.3f) {
                    primaryWeaponResource.text = "sturdy";
                } else {
                    primaryWeaponResource.text = "barely holding";
                }
            }
		} else {
			primaryWeaponResource.text = string.Empty;
		}
        
        primaryWeaponImage.sprite = primaryWeapon.grades[primaryWeapon.currentGradeId].interfaceIcon;
		primaryWeaponImage.color = Color.white;
		
	    SecondaryWeaponController secondaryWeapon = playerController.secondaryWeaponController;
        if (secondaryWeapon) {
            string countString = string.Empty;
            string ammoString = string.Empty;

            if (playerController.canCount) {
                countString = secondaryWeapon.currentAmmo.ToString();
            } else {
                int ammo = secondaryWeapon.currentAmmo;
                // The bands are 11 or more, 5 to 10, 2 to 4, exactly 1 (no word) and anything
                // else.
                if (ammo >= 11) {
                    countString = "a lot of";
                } else if (ammo >= 5) {
                    countString = "some";
                } else if (ammo >= 2) {
                    countString = "few";
                } else if (ammo == 1) {
                    countString = string.Empty;
                } else {
                    countString = "no more";
                }
            }

            // The name gets an "s" unless the count is exactly 1, so zero ammo reads as plural.
            ammoString = secondaryWeapon.ammoName + (secondaryWeapon.currentAmmo == 1 ? string.Empty : "s");
            var resourceString = countString + " " + ammoString;

            secondaryWeaponName.text = secondaryWeapon.displayName;
            secondaryWeaponAmmo.text = resourceString;
            secondaryWeaponImage.sprite = secondaryWeapon.interfaceSprite;
        } else {
            secondaryWeaponName.text = "Stone";
            secondaryWeaponAmmo.text = string.Empty;
            secondaryWeaponImage.sprite = stone;
        }
		
	    secondaryWeaponImage.color = Color.white;
		
        if (playerController.canCount) {
			potionsText.text = 
                playerController.potions + " / " + playerController.maxPotions;
        } else {
            string countString = string.Empty;
            // "full" is checked before the switch, so a player whose maximum is 1 sees "full"
            // rather than "a sip".
            if (playerController.potions == playerController.maxPotions) {
                countString = "full";
            } else {
                switch (playerController.potions) {
                    case 0:
                        countString = "dry";
                        break;
                    case 1:
                        countString = "a sip";
                        break;
                    default:
                        countString = "not full";
                        break;
                }
            }

            potionsText.text = countString;
        }
		// bottles[0] serves a maximum of 2 potions, and within it the sprite index is the current
		// potion count.
		potionsBottle.sprite = bottles[playerController.maxPotions - 2].sprites[playerController.potions];

        // If in a pause - no control - stop the sand count
        if (Singleton<GameController>.Instance.isControlDisabled()) {
            return;
        }
             
        // Update falling sand and timer images
        float levelTime = Singleton<GameController>.Instance.GetLevelTime();
        int parTime = Singleton<StageHelper>.Instance.GetCurrentStage().parTime;
		// This is the seconds per sand frame. For example, parTime 60 with 7 frames gives 10, so
		// levelTime 35 shows frame 3, and anything from 60 on is clamped to frame 6.
		float fillTime = (float)parTime / ((float)sand.Length - 1);
		int index = Mathf.FloorToInt(levelTime / fillTime);
		index = Mathf.Clamp(index, 0, sand.Length - 1);
		sandImage.sprite = sand[index];
		
		// The sound starts once fewer than 10 seconds remain before par, and only once per level.
		if (!timerLaunched && (parTime - levelTime) < 10) {
			GameObject.Find("LevelPanel").transform.FindChild("Hourglass").GetComponent<AudioSource>().Play();
			timerLaunched = true;
		}
		
		// The active state of fallingSand doubles as a flag, so the "time's up" popup shows once.
		// The sand is turned back on whenever an earlier frame is shown again.
		if (index == (sand.Length - 1)) {
			if (fallingSand.activeSelf) {
				ShowPopup("TimePopup", "time's up");
				fallingSand.SetActive(false);
			}
		} else if (!fallingSand.activeSelf) {
			fallingSand.SetActive(true);
		}
    }

    public void UpdateHearts() {
        if (playerController == null) {
            if (GameObject.FindWithTag("Player")) {
                playerController = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
            }

            return;
        }
        
        // Redrawing only on a change keeps the bounce and change animations from firing every
        // step.
        if (lastHealthUpdate != playerController.health) {
			// Only one panel is shown at a time, and the other one's hearts are made transparent.
			if (playerController.maxHealth <= playerController.healthPerHeart * 5) {
				UpdateHealthBar(heartContainers);

                foreach (GameObject obj in heartContainersBig) {
                    obj.GetComponent<Image>().color = Color.clear;
				}
			} else {
				UpdateHealthBar(heartContainersBig);
				
                foreach (GameObject obj in heartContainers) {
					obj.GetComponent<Image>().color = Color.clear;
				}
			}
		}
    }

	/// <summary>
	/// Walks the hearts in order, filling them from the player's health. Beyond the first partial
	/// heart, the leftover health is zero, so every later heart is either empty or hidden. For
	/// example, with healthPerHeart 4, health 10 and maxHealth 16: hearts 1 and 2 are full, heart 3
	/// has 2 left, which is over a quarter, so it gets sprite 2. Heart 4 is empty because 16 is not
	/// above the maximum, and heart 5 is hidden because 20 is.
	/// </summary>
	public void UpdateHealthBar(List<GameObject> heartList) {
		float updatedHealth = 0.0f;
		int i = 0;
		int lastFullHeart = -1;
        
        bool changing = false;

        float healthPerHeart = playerController.healthPerHeart;
		
		foreach (GameObject heart in heartList) {
			i++;
			
			Image imageRef = heart.GetComponent<Image>();
			
			var oldSpriteName = string.Empty;
			if (imageRef.sprite) {
				oldSpriteName = imageRef.sprite.name;
			}
			
			imageRef.color = Color.white;
			
			// i counts from 1, so the eleventh heart and beyond draw from topHearts.
			var heartSprites = 
				(i > 10) ?
					topHearts :
					hearts;
			
            // A whole heart is only counted while it fits entirely within the current health.
            if (updatedHealth + healthPerHeart <= playerController.health) {
				imageRef.sprite = heartSprites[0];
				updatedHealth += healthPerHeart;
                lastFullHeart++;
			} else {
				if (playerController.health - updatedHealth > healthPerHeart * 0.75f) {
					imageRef.sprite = heartSprites[0];
	                lastFullHeart++;
				} else if (playerController.health - updatedHealth > healthPerHeart * 0.5f) {
					imageRef.sprite = heartSprites[1];
	                lastFullHeart++;
				} else if (playerController.health - updatedHealth > healthPerHeart * 0.25f) {
					imageRef.sprite = heartSprites[2];
	                lastFullHeart++;
				} else if (playerController.health - updatedHealth > 0.0f) {
					imageRef.sprite = heartSprites[3];
	                lastFullHeart++;
				} else if (i * healthPerHeart <= playerController.maxHealth) {
					imageRef.sprite = heartSprites[4]; 
				} else {
					// Hearts beyond maxHealth are made invisible and skip the animation check.
					imageRef.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
					continue;
				}
				
				// Setting this to the full health leaves zero for every following heart.
				updatedHealth = playerController.health;
			}

			// Empty hearts never animate. Others compare old and new sprite names: a name that
			// sorts later triggers "HeartsBounce", and one that sorts earlier triggers
			// "HeartsChange". So the sprite names must sort in this order.
			if (imageRef.sprite != heartSprites[4]) {
				// lastFullHeart ends as the index of the last non-empty heart, or -1 when none is
				// shown.
				if (oldSpriteName.CompareTo(imageRef.sprite.name) < 0) {
					heart.GetComponent<Animator>().SetTrigger("HeartsBounce");
                    changing = true;
				} else if (oldSpriteName.CompareTo(imageRef.sprite.name) > 0) {
					heart.GetComponent<Animator>().SetTrigger("HeartsChange");
					changing = true;
				}
			}
		}

        // If there is no new changes in heart skins - but the health has changed anyway - do bounce
        // on the last full heart
        if (!changing && lastFullHeart != -1 && lastHealthUpdate > playerController.health) {
            heartList[lastFullHeart].GetComponent<Animator>().SetTrigger("HeartsBounce");
            changing = true;
        }

        // UpdateHearts compares against this value on the next step.
        lastHealthUpdate = playerController.health;
	}
    
    /// <summary>
    /// Looks the target up by name each time, sets its text, and restarts its "PopupText" animation
    /// state.
    /// </summary>
    public void ShowPopup(string name, string text) {
        GameObject.Find(name).GetComponent<Text>().text = text;
        GameObject.Find(name).GetComponent<Animator>().Play("PopupText");
        Debug.Log("Popup \"" + name + "\" showed with text \"" + text + "\"");
    }	

}

/// <summary>
/// This is serializable so each entry's sprite array can be edited in the inspector. The sprites
/// are indexed by the current potion count.
/// </summary>
[System.Serializable]
public class BottleSprites {
    public Sprite[] sprites;
}
