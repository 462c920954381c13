/*
 * Fades the ambient light toward color over about one second once a collider tagged Player enters
 * this trigger; OnTriggerEnter starts the fade and Update advances it.
 */
using UnityEngine;

public class AmbientColorSwitch : MonoBehaviour 
{

    public Color color;

    private bool switching;
    private float timer;
    private Color currentColor;

	void Start () 
    {

        timer = 0.0f;
        switching = false;
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            ChangeAC();
        }
    }
	
	void Update () 
    {

        if (switching)
        {
            timer += Time.deltaTime;
            if (timer >= 1.0f)
            {
                switching = false;
            }
            currentColor = RenderSettings.ambientLight;
            // Each frame lerps from the already-faded light, so timer 0.5 closes half the
            // remaining gap; on the frame timer reaches 1 the light lands exactly on color.
            RenderSettings.ambientLight = Color.Lerp(currentColor, color, timer);
        }
	}

    void ChangeAC()
    {
        timer = 0.0f;
        switching = true;
    }
}
