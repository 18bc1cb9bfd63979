using UnityEngine;

public class HelliController : MonoBehaviour
{
    public Transform startMarker;
    public Transform endMarker;
    public float speed = 1.0F;
    /// <summary>
    /// Start and NowGo set startTime and journeyLength together, and Update reads both to place the
    /// helicopter along the current leg.
    /// </summary>
    private float startTime;
    private float journeyLength;
    public GameObject gameplayPanel;
    public GameObject downHelliBtn;

    void Start()
    {
        downHelliBtn.SetActive(true);
        startTime = Time.time;
        journeyLength = Vector3.Distance(startMarker.position, endMarker.position);
    }
    void Update()
    {
        if (PlayerPrefs.GetInt("currentLevel") == 0 && gameplayPanel.activeInHierarchy)
        {
            // With speed 1 and a 10-unit leg, 5 seconds in gives fracJourney 0.5, the midpoint;
            // Vector3.Lerp clamps past 1, so it rests at endMarker.
            float distCovered = (Time.time - startTime) * speed;
            float fracJourney = distCovered / journeyLength;

            transform.position = Vector3.Lerp(startMarker.position, endMarker.position, fracJourney);
        }

    }

    public void ExtendEndPos()
    {
        if (PlayerPrefs.GetInt("currentLevel") == 0)
        {
            downHelliBtn.SetActive(false);
            // Unparenting the selected car and enabling its gravity lets it fall free of the
            // helicopter.
            GameManager.instance.playerCarsArr[PlayerPrefs.GetInt("selectedCar")].transform.parent = null;
            GameManager.instance.playerCarsArr[PlayerPrefs.GetInt("selectedCar")].GetComponent<Rigidbody>().useGravity = true;
            // Invoke finds the method by its string name, so renaming NowGo needs this string
            // changed too.
            Invoke("NowGo", 2f);
        }
    }

    void NowGo()
    {
        // Raising the target 15 units restarts the lerp from here, two seconds after the drop.
        endMarker.position = new Vector3(endMarker.position.x, endMarker.position.y + 15, endMarker.position.z);
        // Starting from the current position keeps the new leg from jumping back.
        startMarker.position = transform.position;
        startTime = Time.time;
        journeyLength = Vector3.Distance(startMarker.position, endMarker.position);
    }
}
