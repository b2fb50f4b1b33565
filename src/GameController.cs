/*
 * Drives a run through a chain of generated levels by checking stored timestamps against Time.time
 * in Update and FixedUpdate, which moves the game between its start, rebuild, finish and restart
 * phases. Other code pushes the run forward by calling EnemyDead, FinishLevel, PlayerDead and
 * Restart. The flags isRebuildingLevel, isFinishingLevel and isRestartingLevel, with their start
 * timestamps and durations, are the shared state, and isControlDisabled reads them to block input.
 * FinishLevel scores experience and starts a finish timer, after which Update calls NextLevel to
 * clear the old level and generate a new one. Experience is paid to ProgressionHelper in chunks,
 * and givedExp records how much of expForThisRun has been paid so far.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

public class GameController : Singleton<GameController>
{
    /// <summary>
    /// Captured once in Start and handed to LevelGenerator.RebuildLevel on every Restart.
    /// </summary>
    private Vector3 defaultPortalPosition;

    /// <summary>
    /// The portal opens when enemyDeadCount reaches this value, and GetExpForDeath uses the
    /// difference between the two counts.
    /// </summary>
    public int enemyCount = 0;
    public int enemyDeadCount = 0;
    public int levelsCompleted = 0;
    /// <summary>
    /// Zero means no collectible level has been chosen yet. Otherwise it holds the 1-based level
    /// number at which NextLevel asks for a collectible level.
    /// </summary>
    private int nextCollectibleLevel = 0;
    public int noobLevels = 2; // How many levels before switching the music
    public int maxLevels = 50;
    /// <summary>
    /// Compared with the current stage number in FinishLevel, so that a stage change is scored
    /// once.
    /// </summary>
    private int lastStageID = 0;

    /// <summary>
    /// Zero means the run has not begun. Update sets it on the first launched frame, and
    /// FixedUpdate waits 0.55 seconds after it before generating the first level.
    /// </summary>
    private float runStartedTS = 0; // TS = Timestamp
    public int expForThisRun = 0;
    public int expForLastLevel = 0;
    /// <summary>
    /// The part of expForThisRun already passed to ProgressionHelper.AddExp, so each payout adds
    /// only the difference.
    /// </summary>
    public int givedExp = 0;

    private float levelStartedTS = 0;

    /// <summary>
    /// Starting at -100 makes ClicksDisabled false from the first frame, because Time.time minus
    /// -100 is far above 0.1.
    /// </summary>
    public float pauseLaunchedTS = -100;

    public bool isGameLaunched = false;
    private bool isGameInitialized = false;
    /// <summary>
    /// Set once, so the first level is generated a single time. Restart leaves it true, so
    /// FixedUpdate does not generate again after a restart.
    /// </summary>
    private bool isGameStarted = false;

    public bool forceControlDisabling = false;
    public bool isEnteringTheVault = false;

    // LEVEL REBUILD
    private bool isRestartingLevel = false;
    public bool isRebuildingLevel = false;
    public float rebuildDuration = 0;
    /// <summary>
    /// Update ends a rebuild once Time.time minus this timestamp reaches rebuildDuration.
    /// </summary>
    private float rebuildingStartedTS = 0;

    // LEVEL FINISH
    public bool isFinishingLevel = false;
    public float levelFinishedTS = 0;
    /// <summary>
    /// Set by FinishLevel to either stageFinishingDuration or regularFinishingDuration. Update
    /// reads it before calling NextLevel.
    /// </summary>
    public float levelFinishingDuration = 0;
    public float regularFinishingDuration = 0;
    public float stageFinishingDuration = 0;

    // GAME OVER
    public bool isGameOver = false;

    public AudioClip gameOverMusic;
    public AudioClip gameFinishMusic;

    private GameObject sunlight;
    /// <summary>
    /// A heal percentage that FinishLevel builds up and LevelFinishHeal applies later through
    /// Invoke.
    /// </summary>
    private float levelFinishHeal = 0;
    /// <summary>
    /// Marks that the game-finish screen has been shown, so later NextLevel calls at maxLevels do
    /// not show it again.
    /// </summary>
    private bool gameFinished = false;

	void Start()
    {
        defaultPortalPosition = PortalBehaviour.Instance.transform.position;

        // UpdateTileSet calls SetActive on this object, so an object with this name must exist in
        // the scene.
        sunlight = GameObject.Find("Sunlight");
    }

    void FixedUpdate()
    {
        if (!isGameLaunched) return;

        // Example: with runStartedTS at 10, the first physics step after 10.55 generates either a
        // normal level or the vault. It also starts the rebuild timer, which Update ends after
        // rebuildDuration.
        if (runStartedTS != 0 && !isGameStarted && Time.time - runStartedTS > 0.55f)
        {
            isGameStarted = true;
            isRebuildingLevel = true;
            rebuildingStartedTS = Time.time;
            if (!isEnteringTheVault)
                LevelGenerator.Instance.GenerateLevel(false);
            else
                LevelGenerator.Instance.GenerateVault();
        }
    }

    void Update()
    {
        if (!isGameLaunched) return;

        // FixedUpdate checks that runStartedTS is not zero, so no level is generated until Update
        // has run at least once.
        if (runStartedTS == 0)
        {
            runStartedTS = Time.time;
            levelStartedTS = Time.time;
        }

        if (isGameLaunched && !isGameInitialized)
        {
            StatisticsHelper.Instance.Reset();
            StatisticsHelper.Instance.UpdateMetric("Runs started", 1, Metric.TYPE_COUNTING);
            isGameInitialized = true;
        }

        if (!isControlDisabled())
        {
            // Holding LeftShift zooms out while the key is down and zooms back in when it is
            // released.
            if (Input.GetKeyDown(KeyCode.LeftShift) || GamepadHelper.ZoomOut())
                CameraBehaviour.Instance.SetZoom(false);
            if (Input.GetKeyUp(KeyCode.LeftShift) || GamepadHelper.ZoomIn())
                CameraBehaviour.Instance.SetZoom(true);
        }

		// Forces tile set 1 whatever the stage is. This key is not blocked by isControlDisabled.
		if (Input.GetKeyDown(KeyCode.N))
		{
            UpdateTileSet(1);
		}

        // Restart sets both restart and rebuild flags. Returning early stops the rebuild branch
        // below from running. Once rebuildDuration has passed, NextLevel generates level 1 and
        // starts a new rebuild timer, so a restart takes about two rebuild durations before play
        // resumes.
        if (isRestartingLevel)
        {
            if (Time.time - rebuildingStartedTS >= rebuildDuration)
            {
                isRestartingLevel = false;
                rebuildingStartedTS = Time.time;
                NextLevel();
            }
            return;
        }

        if (isFinishingLevel)
        {
            // Update does not return after this call. NextLevel has just reset rebuildingStartedTS
            // to now, so the rebuild branch below does not finish in the same frame unless
            // rebuildDuration is zero.
            if (Time.time - levelFinishedTS >= levelFinishingDuration)
            {
                isFinishingLevel = false;
                NextLevel();
            }
        }

        if (isRebuildingLevel)
        {
            if (Time.time - rebuildingStartedTS >= rebuildDuration)
            {
                isRebuildingLevel = false;
                CameraBehaviour.Instance.SetZoom(true, 1);
                levelStartedTS = Time.time;
                
                // The first level skips reviving enemies, making a boss and handing out bags.
                if (levelsCompleted > 0)
                {
                    // Revive all enemies
                    List<GameObject> enemies = new List<GameObject>(GameObject.FindGameObjectsWithTag("Enemy"));
                    foreach (GameObject e in enemies)
                        e.GetComponent<EnemyBehaviour>().Revive(true);

                    // Make a crown!
                    if (CrownHelper.Instance.level20BossInitiated && (levelsCompleted + 1) % 5 == 0)
                    {
                        bool bossFound = false;
                        foreach (GameObject e in enemies)
                            if (e.GetComponent<EnemyBehaviour>().isBoss)
                                bossFound = true;
                        if (!bossFound)
                            CrownHelper.Instance.MakeABoss(enemies[Random.Range(0, enemies.Count)].GetComponent<EnemyBehaviour>());
                    }
                    
                    AdviceHelper.Instance.SetPause(2);
                    AdviceHelper.Instance.ShowAdvice("SecondLevel");

                    // Give someone a bag!
                    if (Random.Range(0, 100) < StageHelper.Instance.GetCurrentStage().bagChance)
                    {
                        AdviceHelper.Instance.ShowAdvice("BagOnLevel");
                        // A single bag is given when the roll is above doubleBagChance. With
                        // doubleBagChance at 20, rolls 0 to 20 give two bags, which is 21 out of
                        // 100.
                        if (Random.Range(0, 100) > StageHelper.Instance.GetCurrentStage().doubleBagChance)
                            enemies[Random.Range(0, enemies.Count)].GetComponent<EnemyBehaviour>().CarryBag();
                        else
                        {
                            int firstCarrierIndex = Random.Range(0, enemies.Count);
                            enemies[firstCarrierIndex].GetComponent<EnemyBehaviour>().CarryBag();
                            // The first bag carrier is removed from the list, so the second bag
                            // always goes to a different enemy. With only one enemy there is no
                            // second bag.
                            enemies.RemoveAt(firstCarrierIndex);
                            if (enemies.Count > 0)
                                enemies[Random.Range(0, enemies.Count)].GetComponent<EnemyBehaviour>().CarryBag();
                        }
                    }
                }

                // In the vault the portal opens at once. On normal levels it stays closed until
                // EnemyDead finds that every enemy is dead.
                if (isEnteringTheVault)
                    PortalBehaviour.Instance.Activate();
                else
                {
                    PortalBehaviour.Instance.Deactivate();
                    if (levelsCompleted == 0)
                    {
                        MainMenu.Instance.ShowInterface();
                        BillboardBehaviour.Instance.LoadBillboard();
                        MainMenu.Instance.PauseMenuPanel.GetComponent<PauseMenu>().UpdateSeals();
                    }
                }

                AdviceHelper.Instance.ShowAdvice("HelloWorld");
                AdviceHelper.Instance.ShowAdvice("LookAround");
            }
        }
    }

    public void EnemyDead()
    {
        StatisticsHelper.Instance.UpdateMetric("Enemies killed");
        enemyDeadCount++;
        // Only this equality opens the portal. EnemyRevived lowers the count again, so the revived
        // enemy must be killed before the counts match.
        if (enemyDeadCount == enemyCount)
            PortalBehaviour.Instance.Activate();
    }

    public void EnemyRevived()
    {
        enemyDeadCount--;
    }

    /// <summary>
    /// Restarts the run in place. It starts a level rebuild and sets isRestartingLevel, then clears
    /// counters and experience. Update then waits rebuildDuration and calls NextLevel, which
    /// generates level 1 because levelsCompleted is now zero.
    /// </summary>
    public void Restart()
    {
        LevelGenerator.Instance.RebuildLevel(defaultPortalPosition, rebuildDuration);
        CameraBehaviour.Instance.SetZoom(false, 0.2f);
        isRebuildingLevel = true;
        rebuildingStartedTS = Time.time;
        isRestartingLevel = true;
        runStartedTS = Time.time;
        isFinishingLevel = false;
        levelStartedTS = Time.time;
        levelsCompleted = 0;
        expForThisRun = 0;
        givedExp = 0;
        lastStageID = 0;
        nextCollectibleLevel = 0;
        enemyCount = 0;
        CrownHelper.Instance.Restart();
        foreach (GameObject crown in GameObject.FindGameObjectsWithTag("FallenCrown"))
            Destroy(crown);
        forceControlDisabling = false;
        gameFinished = false;
        StatisticsHelper.Instance.Reset();
        StatisticsHelper.Instance.UpdateMetric("Runs started", 1, Metric.TYPE_COUNTING);

        PortalBehaviour.Instance.Deactivate();

        MainMenu.Instance.HUD.SetLevel(-1);

        if (GameObject.Find("HUDCanvas"))
            BillboardBehaviour.Instance.Hide(true);

        AmbientMusicPlayer.Instance.SetMusic(MainMenu.Instance.startMusic);

        isGameOver = false;
    }

    public void FinishLevel()
    {
        // Finishing the vault scores nothing and restarts the run.
        if (isEnteringTheVault)
        {
            isEnteringTheVault = false;
            AmbientMusicPlayer.Instance.SetMusic(MainMenu.Instance.startMusic);
            Restart();
        }
        else
        {
            levelFinishHeal = 0;

            StatisticsHelper.Instance.UpdateMetric("Levels completed");

            BillboardBehaviour billboard = BillboardBehaviour.Instance;

            // Each bonus is floored in turn. Example: expPerLevel 100 with a par-time bonus of 1.5
            // gives 150, and a crown bonus of 1.2 on top gives 180.
            expForLastLevel = StageHelper.Instance.GetCurrentStage().expPerLevel;

            if (GetLevelTime() <= StageHelper.Instance.GetCurrentStage().parTime)
            {
                expForLastLevel = Mathf.FloorToInt(expForLastLevel * ProgressionHelper.Instance.expBonusForParTime);
                Debug.Log("Par time!");
                billboard.parTimeThisLevel = true;
                // Beating par time adds 10 to the heal percentage. Wearing the crown adds
                // crownHeal on top of that.
                levelFinishHeal += 10;
            }

            PlayerController player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
            if (player.isCrownOn)
            {
                billboard.crownBonusThisLevel = true;
                expForLastLevel = Mathf.FloorToInt(expForLastLevel * CrownHelper.Instance.crownExpBonus);
                levelFinishHeal += CrownHelper.Instance.crownHeal;
            }
            if (levelFinishHeal != 0)
                Invoke("LevelFinishHeal", billboard.launchDelay + billboard.updateDelay);

            Debug.Log("Exp for this level: " + expForLastLevel);
            expForThisRun += expForLastLevel;
            levelFinishedTS = Time.time;
            isFinishingLevel = true;
            levelsCompleted += 1;
            MainMenu.Instance.HUD.SetLevel(levelsCompleted);
            // The last level pays all unpaid experience and returns before any cleanup or
            // billboard work. isFinishingLevel is already set, so Update calls NextLevel after
            // levelFinishingDuration, and NextLevel shows the game-finish screen.
            if (levelsCompleted >= maxLevels)
            {
                // Enough game! Score exp and cry gameOver()!
                int expForStage = expForThisRun - givedExp;
                Debug.Log("You've got " + expForStage + " exp for this stage!");
                ProgressionHelper.Instance.AddExp(expForStage);
                givedExp = expForThisRun;
                return;
            }

            CameraBehaviour.Instance.SetZoom(false);

            // Remove torches
            foreach (TorchBehaviour t in GameObject.Find("LevelObjects").GetComponentsInChildren<TorchBehaviour>())
                t.Clean();
            
            if (levelsCompleted == noobLevels)
                Invoke("ChangeMusic", levelFinishingDuration);
            // A change in stage number pays the experience earned since the last payout, switches
            // to the longer stage finish duration and schedules a music change.
            if (lastStageID != StageHelper.Instance.GetCurrentStageNumber(true))
            {
                int expForStage = expForThisRun - givedExp;
                Debug.Log("You've got " + expForStage + " exp for this stage!");
                ProgressionHelper.Instance.AddExp(expForStage);
                givedExp = expForThisRun;

                string unlocks = ProgressionHelper.Instance.GetUnlocksThisStage();
                if (unlocks != string.Empty)
                    Debug.Log("You've unlocked " + unlocks + "!");

                lastStageID = StageHelper.Instance.GetCurrentStageNumber(true);
                BillboardBehaviour.Instance.isBetweenStages = true;
                MainMenu.Instance.ChangeStages();

                levelFinishingDuration = stageFinishingDuration;
                Invoke("ChangeMusic", levelFinishingDuration);
            }
            else
                levelFinishingDuration = regularFinishingDuration;

            // The Update timer uses the levelFinishingDuration chosen just above.
            billboard.Launch(true, false);

            foreach (GameObject e in GameObject.FindGameObjectsWithTag("Enemy"))
                e.GetComponent<EnemyBehaviour>().LevelUp();
        }
    }

    public void ChangeMusic()
    {
        StageHelper.Instance.ChangeMusic();
    }

    public void LevelFinishHeal()
    {
        GameObject.FindWithTag("Player").GetComponent<PlayerController>().HealPercent(levelFinishHeal);
    }

    public void NextLevel()
    {
        // The first call at maxLevels ends the game. Later calls come from Update because
        // isFinishingLevel stays true. They only set the flag again, which keeps isControlDisabled
        // true.
        if (levelsCompleted >= maxLevels)
        {
            if (gameFinished)
            {
                isFinishingLevel = true;
                return;
            }

            forceControlDisabling = true;
            StatisticsHelper.Instance.SetMetric("Run time", GetRunTime());
            // FinishLevel at maxLevels has already paid the run and recorded it in givedExp, so
            // this adds nothing more.
            int expForStage = expForThisRun - givedExp;
            ProgressionHelper.Instance.AddExp(expForStage);

            MainMenu.Instance.GameOverPanel.SetActive(true);
            GameOverView.Instance.Launch(true);
            StatisticsHelper.Instance.Save(false);
            isFinishingLevel = true;
            gameFinished = true;
            AmbientMusicPlayer.Instance.SetMusic(gameFinishMusic);
            return;
        }
        
        // Clears leftovers from the previous level before the next one is generated.
        List<GameObject> splashes = new List<GameObject>();
        splashes.AddRange(GameObject.FindGameObjectsWithTag("Splash"));
        foreach (GameObject s in splashes)
            s.GetComponent<SplashBehaviour>().Clean();
        foreach (TrapBehaviour t in GameObject.Find("Traps").GetComponentsInChildren<TrapBehaviour>())
            Destroy(t.gameObject);
        foreach (TorchBehaviour t in GameObject.Find("LevelObjects").GetComponentsInChildren<TorchBehaviour>())
            Destroy(t.gameObject);
        foreach (GameObject b in GameObject.FindGameObjectsWithTag("Bag"))
            Destroy(b);
        // Resets the kill count for the new level, and the new rebuild timer blocks control until
        // Update ends it.
        enemyDeadCount = 0;
        isRebuildingLevel = true;
        rebuildingStartedTS = Time.time;

        if (nextCollectibleLevel == 0)
            GetNextCollectibleLevel();

        // When the target level is reached and a collectible is still locked, the target moves
        // forward before the collectible level is generated. If nothing is locked, the target is
        // not moved.
        if (GetLevelNumber() == nextCollectibleLevel && CollectibleHelper.Instance.GetNumberOfLocked() > 0)
        {
            GetNextCollectibleLevel();
            LevelGenerator.Instance.GenerateLevel(true);
        }
        else
        {
            LevelGenerator.Instance.GenerateLevel(false);
        }

        UpdateTileSet();
    }

    /// <summary>
    /// The first target is level 5 when nothing is unlocked yet, and otherwise level 5, 6 or 7.
    /// Each later target adds 5 to 7, so a target of 5 can become 10, 11 or 12.
    /// </summary>
    private void GetNextCollectibleLevel()
    {
        if (nextCollectibleLevel == 0)
        {
            if (CollectibleHelper.Instance.GetNumberOfUnlocked() == 0)
                nextCollectibleLevel = 5;
            else
                nextCollectibleLevel = Random.Range(5, 8); // 5, 6 and 7 levels
        }
        else
            nextCollectibleLevel += Random.Range(5, 8); // 5, 6 and 7 levels
        Debug.Log("Next collectible level: " + nextCollectibleLevel);
    }

    /// <summary>
    /// Pays unpaid experience and shows the game-over view. givedExp is left as it is until Restart
    /// clears it.
    /// </summary>
    public void PlayerDead(string killer)
    {
        GetComponent<AudioSource>().Play();

        StatisticsHelper.Instance.SetMetric("Run time", GetRunTime());
        StatisticsHelper.Instance.SetMetric("Experience gained", expForThisRun);

        int expForStage = expForThisRun - givedExp;
        ProgressionHelper.Instance.AddExp(expForStage);

        MainMenu.Instance.GameOverPanel.SetActive(true);
        GameOverView.Instance.killerName = killer;
        GameOverView.Instance.Launch(false);
        AmbientMusicPlayer.Instance.SetMusic(gameOverMusic);
        StatisticsHelper.Instance.Save(false);
        isGameOver = true;
    }

    public int GetExpForDeath()
    {
        // Fewer living enemies give more experience: 1 gives 200, 2 gives 180, 3 gives 140, 4 or 5
        // give 90, and 0 or 6 and more give 80.
        switch (enemyCount - enemyDeadCount)
        {
            case 1:
                return 200;
            case 2:
                return 180;
            case 3:
                return 140;
            case 4:
            case 5:
                return 90;
            default:
                return 80;
        }
    }

    /// <summary>
    /// True while forced off, during a rebuild or while a level finishes.
    /// </summary>
    public bool isControlDisabled()
    {
        return forceControlDisabling || isRebuildingLevel || isFinishingLevel;
    }

    public int GetLevelNumber()
    {
        // Level numbers are 1-based, so before any level is completed this returns 1.
        return levelsCompleted + 1;
    }

    public float GetLevelTime()
    {
        return Time.time - levelStartedTS;
    }

    public bool ClicksDisabled()
    {
        // Blocks clicks for 0.1 seconds after pauseLaunchedTS is set.
        return Time.time - pauseLaunchedTS < 0.1f;
    }
    
    /// <summary>
    /// Levels 1 to 5 keep the sunlight on. A tileSetId of 0 means the current stage's tile set is
    /// used.
    /// </summary>
    private void UpdateTileSet(int tileSetId = 0)
    {
        if (GetLevelNumber() <= 5)
        {
            sunlight.SetActive(true);
        }
        else
        {
            sunlight.SetActive(false);
        }

        foreach (LevelObjectBehaviour f in GameObject.Find("Objects").GetComponentsInChildren<LevelObjectBehaviour>())
            f.ChangeTileSet(tileSetId != 0 ? tileSetId : StageHelper.Instance.GetCurrentStage().tileSetId);
    }

    public float GetRunTime()
    {
        // Whole seconds since the run started or was last restarted.
        return Mathf.Round(Time.time - runStartedTS);
    }
}
