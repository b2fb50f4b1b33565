/*
 * Spawns dust puffs at a rate picked through the three public setters, switching sides by flipping
 * xOffset after each puff. Each puff is given maxSize and parented under the scene object
 * TemporaryObjects.
 */
using UnityEngine;

public class DustSpawner : MonoBehaviour
{
	public float yOffset;
	public float xOffset;
	public int highSpeedDPS;
	public int lowSpeedDPS;
	private int dustPerSecond;

	public GameObject dustObject;

	private float lastDustSpawnTS;
	private float dustDelay;
	public float maxSize = 1.0f;

	void Update ()
	{
		// dustPerSecond is 0 until a setter runs, so nothing spawns before then.
		if(dustPerSecond == 0)
		{
			return;
		}

		if(Time.time > lastDustSpawnTS + dustDelay)
		{
			lastDustSpawnTS = Time.time;
			Vector3 offset = new Vector3(xOffset, yOffset, 0.0f);
			GameObject dust = Instantiate(dustObject, transform.position + offset, transform.rotation) as GameObject;
			dust.GetComponent<FootDustBehaviour>().maxSize = maxSize;
			dust.transform.parent = GameObject.Find("TemporaryObjects").transform;
			xOffset = -xOffset;
		}
	}

	public void SetDPSToHigh()
	{
		SetDustPerSecond(highSpeedDPS);
	}

	public void SetDPSToLow()
	{
		SetDustPerSecond(lowSpeedDPS);
	}

	public void SetDPSToZero()
	{
		SetDustPerSecond(0);
	}

	private void SetDustPerSecond(int dps)
	{
		dustPerSecond = dps;
		// For 10 per second the delay is 0.1 s. For 0 the float division gives infinity, which
		// Update never uses because it returns first.
		dustDelay = 1.0f / dustPerSecond;
	}
}
