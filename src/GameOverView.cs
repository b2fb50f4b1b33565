/*
 * Fills and animates the end-of-run screen, for either a death or a finished game. On death it
 * resolves killerName to a portrait and a flavour quote, first from an enemy with the same display
 * name, then from the fixed trap and player cases. If nothing matches, the portrait is made
 * transparent. Both outcomes then show this run's unlock seals, the run time and the levels
 * completed, unlock the cursor and focus the restart button. Restart hands control back to
 * GameController and locks the cursor again; GoToMainMenu reloads the current scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class GameOverView : Singleton<GameOverView>
{
    public string killerName;

    public string spearFlavour;
    public string spikesFlavour;
    public string dartFlavour;
    public string axeFlavour;
    public string playerFlavour;

    public void Launch(bool isGameFinish = false)
    {
        GameObject gameOverInfoPanel = GameObject.Find("GameOverInfoPanel");

        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        Animator thisAnimator = GetComponent<Animator>();

        if (!isGameFinish)
        {
            gameOverInfoPanel.transform.FindChild("GameOver").gameObject.SetActive(true);
            gameOverInfoPanel.transform.FindChild("GameFinish").gameObject.SetActive(false);

            Text killerText = gameOverInfoPanel.transform.FindChild("GameOver/KillerText").gameObject.GetComponent<Text>();
            if (killerName != string.Empty)
            {
                killerText.text = "Killed by\n" + killerName + ".";
            }
            else
            {
                killerText.text = string.Empty;
            }


            // The first enemy whose displayName equals killerName wins, and its portrait and
            // flavour are used.
            bool isFoundGoodCause = false;
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
            foreach (GameObject enemy in enemies)
            {
                EnemyBehaviour enemyBehaviour = enemy.GetComponent<EnemyBehaviour>();
                if (enemyBehaviour.displayName == killerName)
                {
                    gameOverInfoPanel.transform.FindChild("GameOver/KillerPortrait").GetComponent<Image>().sprite = enemyBehaviour.portrait;
                    gameOverInfoPanel.transform.FindChild("GameOver/FlavourText").GetComponent<Text>().text = "\"" + enemyBehaviour.GetFlavourText() + "\"";
                    isFoundGoodCause = true;
                    break;
                }
            }

            if (!isFoundGoodCause)
            {
                Image killerPortrait = gameOverInfoPanel.transform.FindChild("GameOver/KillerPortrait").GetComponent<Image>();
                Text flavourText = gameOverInfoPanel.transform.FindChild("GameOver/FlavourText").GetComponent<Text>();

                // The flag starts as true and only the default case clears it, so any of the named
                // trap or player cases counts as a resolved cause.
                isFoundGoodCause = true;
                PlayerController player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();

                switch (killerName)
                {
                    case "Dart Trap":
                        killerPortrait.sprite = player.deathByDart;
                        flavourText.text = "\"" + dartFlavour + "\"";
                        break;

                    case "Spear Trap":
                        killerPortrait.sprite = player.deathBySpears;
                        flavourText.text = "\"" + spearFlavour + "\"";
                        break;

                    case "Axe Trap":
                        killerPortrait.sprite = player.deathByAxe;
                        flavourText.text = "\"" + axeFlavour + "\"";
                        break;

                    case "Spikes Trap":
                        killerPortrait.sprite = player.deathBySpikes;
                        flavourText.text = "\"" + spikesFlavour + "\"";
                        break;

                    case "Player":
                        killerText.text = "Killed by\n" + player.displayName;
                        killerPortrait.sprite = player.portrait;
                        flavourText.text = "\"" + playerFlavour + "\"";
                        break;

                    default:
                        isFoundGoodCause = false;
                        break;
                }
            }

            if (!isFoundGoodCause)
            {
                // An unresolved killer keeps the portrait object, but its colour becomes fully
                // transparent so nothing shows; a resolved one restores full white.
                gameOverInfoPanel.transform.FindChild("GameOver/KillerPortrait").GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                gameOverInfoPanel.transform.FindChild("GameOver/FlavourText").GetComponent<Text>().text = string.Empty;
            }
            else
            {
                gameOverInfoPanel.transform.FindChild("GameOver/KillerPortrait").GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            }

            thisAnimator.Play("GameOverClip");
        } else
        {
            gameOverInfoPanel.transform.FindChild("GameOver").gameObject.SetActive(false);
            gameOverInfoPanel.transform.FindChild("GameFinish").gameObject.SetActive(true);
            gameOverInfoPanel.transform.FindChild("GameFinish/PlayerPortrait").gameObject.GetComponent<Image>().sprite = GameObject.FindWithTag("Player").GetComponent<PlayerController>().winPortrait;
            thisAnimator.Play("GameOverFinishClip");
        }

        // All seal blocks are hidden first. The block named after the unlock count is then shown,
        // so 2 new unlocks show "SealsBlock2". Each of its cells takes the next unlock from the
        // front of the list, in order.
        foreach (Transform sealsBlock in gameOverInfoPanel.transform.FindChild("SealsPanel").transform)
        {
            sealsBlock.gameObject.SetActive(false);
        }
        List<int> newUnlockAchievements = Singleton<ProgressionHelper>.Instance.GetUnlocksThisRun();
        if (newUnlockAchievements.Count > 0)
        {
            GameObject localBlock = gameOverInfoPanel.transform.FindChild("SealsPanel/SealsBlock" + newUnlockAchievements.Count).gameObject;
            localBlock.SetActive(true);
            foreach (Transform cell in localBlock.transform)
            {
                UnlockInfo info = Singleton<ProgressionHelper>.Instance.unlocksInfo[newUnlockAchievements[0]];
                newUnlockAchievements.RemoveAt(0);
                cell.gameObject.GetComponent<Image>().sprite = info.seal;
                cell.gameObject.GetComponent<ShowTooltip>().text = info.name;
                cell.gameObject.GetComponent<ShowTooltip>().description = info.description;
            }
        }

        Text levelScoreText = gameOverInfoPanel.transform.FindChild("LevelScore").gameObject.GetComponent<Text>();
        Text timeScoreText = gameOverInfoPanel.transform.FindChild("TimeScore").gameObject.GetComponent<Text>();

        float time = Singleton<StatisticsHelper>.Instance.GetMetricValue("Run time");

        // Times under a minute print the raw float. Longer runs are split and floored: 125.7 s
        // shows as "2 m 5 s".
        if (time < 60f)
        {
            timeScoreText.text = "Spent time: " + time + " s";
        } else
        {
            float minutes = Mathf.Floor(time / 60);
            float seconds = Mathf.Floor(time % 60);
            timeScoreText.text = "Spent time: " + minutes + " m " + seconds + " s";
        }

        levelScoreText.text = "Levels completed: " + Singleton<StatisticsHelper>.Instance.GetMetricValue("Levels completed");

        Singleton<MainMenu>.Instance.EventSystem.GetComponent<EventSystem>().SetSelectedGameObject(GameObject.Find("RestartButton"));
        Singleton<MainMenu>.Instance.StartMenuPanel.SetActive(false);
        
    }

    /// <summary>
    /// The cursor is locked and hidden again for play, and the main menu's background image is made
    /// fully transparent.
    /// </summary>
    public void Restart()
    {
        Singleton<GameController>.Instance.Restart();
        gameObject.SetActive(false);
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        Singleton<MainMenu>.Instance.gameObject.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
    }

    public void GoToMainMenu()
    {
        Application.LoadLevel(Application.loadedLevel);

        Singleton<MainMenu>.Instance.EventSystem.GetComponent<EventSystem>().SetSelectedGameObject(GameObject.Find("GameButton"));
    }
}
