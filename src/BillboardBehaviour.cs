/*
 * Shows a between-levels billboard with monster panels, experience counters and bonus icons,
 * driven by a timed chain in FixedUpdate. Launch calls LoadBillboard once per load, which finds
 * the text objects, gathers the child MonsterInfoBehaviour panels and pairs each with an "Enemy"
 * object. A delayed Launch parks the billboard off-screen and schedules three stages against
 * Time.time: slide in, update the panels, experience and bonuses, then slide out. The *ThisLevel
 * flags and bonus fields must be set before the update stage, which consumes and clears the flags.
 * Hide(true) clears isLoaded so the next Launch reloads.
 */
using UnityEngine;
using UnityEngine.UI;

public class BillboardBehaviour : Singleton<BillboardBehaviour>
{
    public float launchDelay;
    public float updateDelay;
    public float unlocksUpdateDelay;
    public float hideDelay;

    public bool parTimeThisLevel;
    public Sprite parTimeBonus;
    public string parTimeBonusName;
    public string parTimeBonusDescription;

    public bool collectibleThisLevel;
    public Sprite collectibleBonus;
    public string collectibleBonusName;
    public string collectibleBonusDescription;

    public bool crownBonusThisLevel;
    public Sprite crownBonus;
    public string crownBonusName;
    public string crownBonusDescription;

    public bool isBetweenStages;

    private bool isLoaded;
    private MonsterInfoBehaviour[] monsterInfos;

    /// <summary>
    /// Each isNeed* flag arms one stage of the FixedUpdate chain and is cleared when that stage
    /// runs, so each stage fires once per Launch.
    /// </summary>
    private bool isNeedLaunch;
    private float launchAtTS;

    private bool isNeedUpdate;
    private float updateAtTS;

    private bool isNeedHide;
    private float hideAtTS;

    private GameObject newExpText;
    private GameObject totalExpText;

    /// <summary>
    /// Without a delay, the billboard slides in at once and no update or hide stage is scheduled.
    /// With a delay, each timestamp chains off the previous one: at Time.time 10 with launchDelay
    /// 1, updateDelay 2 and hideDelay 3, it slides in at 11, updates at 13 and hides at 16.
    /// </summary>
    public void Launch(bool delayed = false, bool showDead = false)
    {
        gameObject.SetActive(true);
        if (!isLoaded)
        {
            LoadBillboard();
            isLoaded = true;
        }
        if (delayed)
        {
            // The animator stays off while the billboard waits off-screen at (-1000, -1000);
            // FixedUpdate turns it back on when launchAtTS is reached.
            GetComponent<Animator>().enabled = false;
            GetComponent<RectTransform>().position = new Vector3(-1000f, -1000f, 0f);
            isNeedLaunch = true;
            launchAtTS = Time.time + launchDelay;
            isNeedUpdate = true;
            updateAtTS = launchAtTS + updateDelay;
            isNeedHide = true;
            hideAtTS = updateAtTS + hideDelay;
            // Between stages the hide is pushed back by unlocksUpdateDelay, and the flag is
            // consumed so only this Launch gets the extra time.
            if (isBetweenStages)
            {
                hideAtTS += unlocksUpdateDelay;
                isBetweenStages = false;
            }
        } else
        {
            GetComponent<Animator>().Play("BillboardSlideIn");
            GetComponent<AudioSource>().Play();
        }

        // The dead state is set on every panel in both the immediate and the delayed path.
        foreach (MonsterInfoBehaviour monster in monsterInfos)
        {
            if (showDead)
            {
                monster.ShowDead();
            } else
            {
                monster.HideDead();
            }
        }
    }

    private void FixedUpdate()
    {
        if (isNeedLaunch && Time.time >= launchAtTS)
        {
            GetComponent<Animator>().enabled = true;
            GetComponent<Animator>().Play("BillboardSlideIn");
            GetComponent<AudioSource>().Play();
            isNeedLaunch = false;

            // Every bonus block is hidden on slide-in, so no block from an earlier level is still
            // showing when UpdateBonuses turns on the block for this level.
            foreach (Transform bonusesBlock in GameObject.Find("BonusesBlocks").transform)
            {
                bonusesBlock.gameObject.SetActive(false);
            }
        }

        if (isNeedUpdate && Time.time >= updateAtTS)
        {
            foreach (MonsterInfoBehaviour monster in monsterInfos)
            {
                monster.UpdateInfo();
            }

            newExpText.GetComponent<Text>().text = "+" + Singleton<GameController>.Instance.expForLastLevel;
            newExpText.GetComponent<Animator>().Play("BillboardExpCounterClip");

            // Invoke resolves the method by its name string, so renaming UpdateTotalExp silently
            // stops the total from updating.
            Invoke("UpdateTotalExp", 1f);

            UpdateBonuses();

            isNeedUpdate = false;

            transform.FindChild("MonsterInfoPanel").gameObject.GetComponent<AudioSource>().Play();
        }

        if (isNeedHide && Time.time >= hideAtTS)
        {
            Hide();
            isNeedHide = false;
        }
    }

    /// <summary>
    /// The number of earned bonuses picks the block: collectible and crown give "BonusesBlock2",
    /// with the collectible in Bonus1 and the crown in Bonus2. Slots fill in the order collectible,
    /// par time, crown. With none earned, all blocks stay hidden. Each flag is reset after use, so
    /// the next level must set it again.
    /// </summary>
    private void UpdateBonuses()
    {
        int bonusesBlockId = 0;

        if (collectibleThisLevel)
        {
            bonusesBlockId++;
        }
        if (parTimeThisLevel)
        {
            bonusesBlockId++;
        }
        if (crownBonusThisLevel)
        {
            bonusesBlockId++;
        }

        if (bonusesBlockId == 0)
        {
            return;
        }

        Transform bonusesBlock = GameObject.Find("BonusesBlocks").transform.FindChild("BonusesBlock" + bonusesBlockId);

        bonusesBlock.gameObject.SetActive(true);

        int bonusId = 1;
        if (collectibleThisLevel)
        {
            GameObject collectibleBonusGo = bonusesBlock.FindChild("Bonus" + bonusId).gameObject;

            collectibleBonusGo.GetComponent<Image>().sprite = collectibleBonus;
            collectibleBonusGo.GetComponent<ShowTooltip>().text = collectibleBonusName;
            collectibleBonusGo.GetComponent<ShowTooltip>().description = collectibleBonusDescription;
            collectibleBonusGo.GetComponent<Animator>().Play("BillboardElementChange");

            bonusId++;
            collectibleThisLevel = false;
        }

        if (parTimeThisLevel)
        {
            GameObject parTimeBonusGo = bonusesBlock.FindChild("Bonus" + bonusId).gameObject;

            parTimeBonusGo.GetComponent<Image>().sprite = parTimeBonus;
            parTimeBonusGo.GetComponent<ShowTooltip>().text = parTimeBonusName;
            parTimeBonusGo.GetComponent<ShowTooltip>().description = parTimeBonusDescription;
            parTimeBonusGo.GetComponent<Animator>().Play("BillboardElementChange");

            bonusId++;
            parTimeThisLevel = false;
        }

        if (crownBonusThisLevel)
        {
            GameObject crownBonusGo = bonusesBlock.FindChild("Bonus" + bonusId).gameObject;

            crownBonusGo.GetComponent<Image>().sprite = crownBonus;
            crownBonusGo.GetComponent<ShowTooltip>().text = crownBonusName;
            crownBonusGo.GetComponent<ShowTooltip>().description = crownBonusDescription;
            crownBonusGo.GetComponent<Animator>().Play("BillboardElementChange");

            bonusId++;
            crownBonusThisLevel = false;
        }
    }

    /// <summary>
    /// Runs one second after the update stage, so the run total changes after the "+N" counter for
    /// the last level.
    /// </summary>
    private void UpdateTotalExp()
    {
        totalExpText.GetComponent<Text>().text = Singleton<GameController>.Instance.expForThisRun.ToString();
        totalExpText.GetComponent<Animator>().Play("BillboardElementChange");
    }

    /// <summary>
    /// Does nothing before the billboard has loaded. A forced hide deactivates it at once and
    /// clears isLoaded, so the next Launch calls LoadBillboard again. A normal hide only plays the
    /// slide-out and keeps the loaded state.
    /// </summary>
    public void Hide(bool forced = false)
    {
        if (!isLoaded)
        {
            return;
        }

        if (forced)
        {
            gameObject.SetActive(false);
            isLoaded = false;
        } else
        {
            GetComponent<Animator>().Play("BillboardSlideOut");
            GetComponent<AudioSource>().Play();
        }
    }

    public void LoadBillboard()
    {
        // The lookups run only while totalExpText is unset. The monster panel array is emptied
        // here so that it is gathered again below.
        if (!totalExpText)
        {
            totalExpText = GameObject.Find("TotalExp");
            newExpText = GameObject.Find("NewExp");
            foreach (Transform bonusesBlock in GameObject.Find("BonusesBlocks").transform)
            {
                bonusesBlock.gameObject.SetActive(false);
            }
            monsterInfos = new MonsterInfoBehaviour[0];
        }

        // The run-total display is reset to "0" on every load; UpdateTotalExp later writes the
        // real value.
        totalExpText.GetComponent<Text>().text = "0";
        isLoaded = true;

        if (monsterInfos.Length == 0)
        {
            monsterInfos = GetComponentsInChildren<MonsterInfoBehaviour>();
        }

        // Monster panels are paired with enemies in the order FindGameObjectsWithTag returns them;
        // there must be at least as many "Enemy" objects as panels, or unpairedEnemies[0] throws.
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        var unpairedEnemies = new System.Collections.Generic.List<GameObject>(enemies);

        foreach (MonsterInfoBehaviour monsterInfo in monsterInfos)
        {
            monsterInfo.SetMonster(unpairedEnemies[0].GetComponent<EnemyBehaviour>());
            unpairedEnemies.RemoveAt(0);
        }
    }
}
