/*
 * Shows the sheathed weapon's sprite by using grade as an index into spritesPerGrade, once at
 * Start.
 */
using UnityEngine;

public class SheathedWeaponBehaviour : MonoBehaviour
{
    public Sprite[] spritesPerGrade;
    public int grade;

    private void Start()
    {
        transform.FindChild("sprite").gameObject.GetComponent<SpriteRenderer>().sprite = spritesPerGrade[grade];
    }
}
