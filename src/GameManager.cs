/*
 * Keeps the first GameManager to wake as the static instance; later ones leave it as it is.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager instance = null;
    public GameObject[] playerCarsArr;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }
}
