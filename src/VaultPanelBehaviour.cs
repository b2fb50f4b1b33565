/*
 * Launch opens the vault panel. FixedUpdate waits at least minimalDuration and for a player, then
 * records where that player stands. Later, pressing interact or charge, or any change of the
 * player's position, closes the panel through MainMenu.
 */
using UnityEngine;

public class VaultPanelBehaviour : MonoBehaviour {
    private Vector3 startPlayerPosition;
    private float launchedTS;
    public float minimalDuration;
    private bool isShown;
    private bool positionRecorded;

    public void Launch() {
        launchedTS = Time.time;
        isShown = true;
    }

    public void FixedUpdate() {
        if (!isShown || 
            Time.time < launchedTS + minimalDuration ||
            !GameObject.FindWithTag("Player")) {
            return;
        }

        // The position is recorded on the first step after the wait, not at Launch.
        if (!positionRecorded) {
            startPlayerPosition = GameObject.FindWithTag("Player").transform.position;
            positionRecorded = true;
        }
        
        if (Input.GetKeyDown(KeyCode.E) || GamepadHelper.Interact() ||
            Input.GetKey(KeyCode.Mouse0) || GamepadHelper.Charge()) {
            // Clearing positionRecorded makes the next Launch record a fresh start position.
            positionRecorded = false;
            Singleton<MainMenu>.Instance.HideVaultPanel();
            isShown = false;
        }

        if (GameObject.FindWithTag("Player").transform.position != startPlayerPosition) {
            positionRecorded = false;
            Singleton<MainMenu>.Instance.HideVaultPanel();
            isShown = false;
        }
    }
}
