using UnityEngine;

/// <summary>
/// Control scripts for the blocks which used for the editor
/// </summary>
public class LevelEditorInstrumentBehaviour : MonoBehaviour {
	// Shows if an object is placed (placed objects are opaque, others transparent)
	public bool isPlaced = false;
	
	// Update is called once per frame
	void Update () {
		SpriteRenderer childSprite = transform.GetComponentInChildren<SpriteRenderer>();
		//If the object is placed make it opaque else make it transparent
		if (isPlaced) {
			// Placed objects are fully opaque, while the tool preview is drawn at 60% alpha.
			childSprite.color = new Color(1,1,1,1);
		} else {
			childSprite.color = new Color(1,1,1,0.6f);
		}
	}
}
