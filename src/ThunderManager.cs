using UnityEngine;

/// <summary>
/// Lightning for rain missions: flashes at random intervals while the mission runs, each flash with
/// a thunder clap.
/// </summary>
public class ThunderManager : MonoBehaviour
{
	public GameObject flash;
	public float minDelay = 5f;
	public float maxDelay = 15f;
	public float flashTime = 0.15f;

	float nextFlash;

	void Start()
	{
		flash.SetActive(false);
		nextFlash = Time.time + Random.Range(minDelay, maxDelay);
	}

	void Update()
	{
		if (CGame.gameManager.State != GameManager.eState.inprogress)
			return;

		if (Time.time >= nextFlash)
		{
			nextFlash = Time.time + Random.Range(minDelay, maxDelay);
			flash.SetActive(true);
			CGame.gameManager.PlayThunderSound();
			Invoke("EndFlash", flashTime);
		}
	}

	void EndFlash()
	{
		flash.SetActive(false);
	}
}
