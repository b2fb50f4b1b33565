/*
 * Runs the statistics screen. Launch must be called first: it stores the panel to return to, hides
 * the row template, fills the unlock seals and builds one row per visible metric. Back, also bound
 * to Escape, destroys the built rows and returns to that panel. Reset needs two clicks before it
 * saves all helpers and reloads the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class StatisticsPanel : MonoBehaviour {

    /// <summary>
    /// This is true until the first Reset click, and Back sets it to true again.
    /// </summary>
    private bool isFirstClick = true;
    
    /// <summary>
    /// This row template stays inactive and is cloned for each metric row.
    /// </summary>
    private GameObject metricLine;
    private GameObject previousPanel;
    private GameObject eventSystem;
    
    public void UpdateSeals () {
        var seals = new List<Image>();
        foreach (Transform child in transform.FindChild("SealsPanel")) {
            seals.Add(child.gameObject.GetComponent<Image>());
        }
        // Seals are sorted by name with null names first, so the seal at position i shows
        // unlocksInfo[i]. unlocksInfo needs at least as many entries as there are seals.
        seals.Sort((x, y) => x.gameObject.name == null && y.gameObject.name == null ? 0 :
                            x.gameObject.name == null ? -1 :
                            y.gameObject.name == null ? 1 :
                            x.gameObject.name.CompareTo(y.gameObject.name));        
        
        int i = 0;
        var wasLocked = false;
        foreach (Image seal in seals) {
            UnlockInfo info = Singleton<ProgressionHelper>.Instance.unlocksInfo[i];
            
            if (info.isUnlocked()) {
                seal.sprite = Singleton<ProgressionHelper>.Instance.unlocksInfo[i].seal;
                seal.gameObject.GetComponent<ShowTooltip>().text = info.name;
                seal.gameObject.GetComponent<ShowTooltip>().description = info.description;
            } else {
                // Only the first locked seal gets the "Locked" tooltip and the experience count.
                // Later locked seals keep whatever sprite and tooltip they already had.
                if (!wasLocked) {
                    seal.gameObject.GetComponent<ShowTooltip>().text = "Locked";
                    int expLeft = Singleton<ProgressionHelper>.Instance.GetExpTillNextLevel();
                    seal.gameObject.GetComponent<ShowTooltip>().description = 
                        "Earn " + expLeft + " more experience points for next unlock.";
                    wasLocked = true;
                }
            }

            i++;
        }
    }
    
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Back();
        }
    }
    
    public void Launch(GameObject panel) {
        previousPanel = panel;
        
        if (!metricLine) {
            metricLine = transform
                .FindChild("ScrollView/MetricsContainer/MetricLine").gameObject;
            metricLine.SetActive(false);
        }
        
        UpdateSeals();
        PopulateMetrics();
    }
    
    public void Back() {
        // Clear metrics from container except for the prototypes
        foreach (Transform child in transform.FindChild("ScrollView/MetricsContainer")) {
            if (child.gameObject.name != "MetricLine" && child.gameObject.name != "HeaderLine") {
                Destroy(child.gameObject);
            }
        }
        
        // previousPanel comes from Launch, so Back before any Launch has no panel to return to.
        previousPanel.SetActive(true);
        gameObject.SetActive(false);
        
        // Shows back the outline
        eventSystem = GameObject.Find("EventSystem");
        eventSystem.GetComponent<EventSystem>().SetSelectedGameObject(GameObject.Find("StartGameButton"));

        // Resets the reset button
        transform.FindChild("ResetButton").gameObject.SetActive(true);
        transform.FindChild("ReallyButton").gameObject.SetActive(false);
        isFirstClick = true;
    }
    
    public void Reset() {
        // The first click only swaps in the confirmation button and gives it the selection.
        if (isFirstClick) {
            transform.FindChild("ResetButton").gameObject.SetActive(false);
            transform.FindChild("ReallyButton").gameObject.SetActive(true);

            // Shows back the outline
            eventSystem = GameObject.Find("EventSystem");
            eventSystem.GetComponent<EventSystem>().SetSelectedGameObject(transform.FindChild("ReallyButton").gameObject);
            isFirstClick = false;
        } else {
            // Each helper is given true when it saves, and the current scene is then reloaded.
            Singleton<StatisticsHelper>.Instance.Save(true);
            Singleton<ProgressionHelper>.Instance.Save(true);    
            Singleton<CollectibleHelper>.Instance.Save(true);
			Singleton<AdviceHelper>.Instance.Save(true);

            Application.LoadLevel(Application.loadedLevel);
        }
    }
    
    private void PopulateMetrics() {
        var content = 
            transform.FindChild("ScrollView/MetricsContainer").gameObject.GetComponent<RectTransform>();
        
        List<Metric> metrics = Singleton<StatisticsHelper>.Instance.metrics;
        // This sorts StatisticsHelper's own list in place, using Metric's ordering, so other users
        // see the new order too.
        metrics.Sort();
        
        var line = 0;
        foreach (Metric metric in metrics) {
            // Hidden metrics get no row.
            if (metric.type == Metric.TYPE_HIDDEN) {
                continue;
            }
            var instance = Instantiate(metricLine, metricLine.transform.position, metricLine.transform.rotation) as GameObject;
            instance.SetActive(true);
            var instanceRT = instance.GetComponent<RectTransform>();
            
            instanceRT.SetParent(content);
            
            instanceRT.Translate(new Vector2(0, line * -25));
            // SetParent keeps the world scale by default, so the scale is set back to 1 to match
            // the container.
            instanceRT.localScale = new Vector3(1, 1, 1);
            
            line++;
            
            // Type 1 shows only its summary. Every other type shows current, average and max.
            switch (metric.type) {
                case Metric.TYPE_COUNTING:
                    instance.transform.FindChild("Name").gameObject.GetComponent<Text>().text =
                        metric.name.Replace(":", string.Empty);
                    instance.transform.FindChild("Last").gameObject.GetComponent<Text>().text =
                        metric.summary.ToString();
                    instance.transform.FindChild("Average").gameObject.GetComponent<Text>().text =
                        string.Empty;
                    instance.transform.FindChild("Max").gameObject.GetComponent<Text>().text =
                        string.Empty;
                    break;
                default:
                    instance.transform.FindChild("Name").gameObject.GetComponent<Text>().text =
                        metric.name.Replace(":", string.Empty);
                    instance.transform.FindChild("Last").gameObject.GetComponent<Text>().text =
                        metric.current.ToString(metric.current != (int)metric.current ? "0.0" : string.Empty);
                    instance.transform.FindChild("Average").gameObject.GetComponent<Text>().text =
                        metric.GetAverage().ToString("0.0");
                    instance.transform.FindChild("Max").gameObject.GetComponent<Text>().text =
                        metric.max.ToString(metric.max != (int)metric.max ? "0.0" : string.Empty);
                    break;
            }
        }
    }
}
