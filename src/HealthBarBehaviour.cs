/*
 * Drives a two-part sprite health bar. The right green segment shows the upper half of health and
 * the left green segment shows the lower half, each drawn over a red background. Start must run
 * first to find the child sprites; until then the set, show and hide calls return without effect.
 * SetLevel swaps the frame and shield sprites for the given level.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBarBehaviour : MonoBehaviour 
{
    private float current;
    private float max;

    private float maxScale;

    private GameObject frame;
    private GameObject redR;
    private GameObject redL;
    private GameObject greenR;
    private GameObject greenL;
    private GameObject levelShield;

    /// <summary>
    /// Shared by every bar. Each bar claims five sorting orders and then advances this value, so
    /// bars created later draw above earlier ones.
    /// </summary>
    private static int orderInLayer = 90;

    void Start () 
	{
        frame = transform.FindChild("Frame").gameObject;
        redR = transform.FindChild("Frame/RightBar/RedR").gameObject;
        redL = transform.FindChild("Frame/LeftBar/RedL").gameObject;
        greenR = transform.FindChild("Frame/RightBar/GreenR").gameObject;
        greenL = transform.FindChild("Frame/LeftBar/GreenL").gameObject;
        levelShield = transform.FindChild("Level").gameObject;

        // Within one bar, red is lowest, green sits above it, then the frame, and the level shield
        // is on top.
        redR.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer;
        redL.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer;
        greenR.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer + 1;
        greenL.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer + 1;
        frame.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer + 2;
        levelShield.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer + 3;
        orderInLayer += 5;

        // The red bar's starting x scale is used as the full width of one green half.
        maxScale = redR.transform.localScale.x;
    }

    #region set
    public void SetMax(float newMax)
    {
        max = newMax;
        UpdateBar();
    }
    public void SetCurrent(float newCur)
    {
        // Health below zero is shown as an empty bar.
        if (newCur < 0)
            newCur = 0;
        current = newCur;
        UpdateBar();
    }

    public void SetLevel(int level)
    {
        levelShield.GetComponent<SpriteRenderer>().sprite = LevelHelper.Instance.GetShieldForLevel(level);
        frame.GetComponent<SpriteRenderer>().sprite = LevelHelper.Instance.GetFrameForLevel(level);
    }
    #endregion

    public void Show()
    { 
        // greenR is only assigned in Start, so calls made before Start return here.
        if (!greenR)
            return;
        redR.GetComponent<SpriteRenderer>().enabled = true;
        greenR.GetComponent<SpriteRenderer>().enabled = true;
        redL.GetComponent<SpriteRenderer>().enabled = true;
        greenL.GetComponent<SpriteRenderer>().enabled = true;
        levelShield.GetComponent<SpriteRenderer>().enabled = true;
    }

    public void Hide() 
    {
        if (!greenR)
            return;
        redR.GetComponent<SpriteRenderer>().enabled = false;
        greenR.GetComponent<SpriteRenderer>().enabled = false;
        redL.GetComponent<SpriteRenderer>().enabled = false;
        greenL.GetComponent<SpriteRenderer>().enabled = false;
        levelShield.GetComponent<SpriteRenderer>().enabled = false;
    }

    private void UpdateBar()
    {
        if (!greenR)
            return;
        // With max 100 and current 75, the right part gets 0.5 of maxScale and the left is set to
        // x scale 40. With current 25, the right part is empty and the left gets 0.5 of maxScale.
        if (current >= max/2.0f)
        {
            float newpart = ((current - max/2.0f)/(max/2.0f))*maxScale;
            greenR.transform.localScale = new Vector3(newpart, 4, 1);
            greenL.transform.localScale = new Vector3(40, 4, 1);
        }
        else
        {
            float newpart = (current / max)*2.0f*maxScale;
            greenR.transform.localScale = new Vector3(0, 4, 1);
            greenL.transform.localScale = new Vector3(newpart, 4, 1);
        }
    }
}
