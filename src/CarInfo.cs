using UnityEngine;

public class CarInfo : MonoBehaviour
{
    /// <summary>
    /// Set per car in the inspector.
    /// </summary>
    public int carId = 1;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
