/*
 * Shows camera objects from GamerasContainer one at a time: Start shows the first, each NextCamera
 * call hides the current one and shows the next, and NextScene loads NextSceneName.
 */
using UnityEngine;

public class TrailerManager : MonoBehaviour
{
    public GameObject[] GamerasContainer;
    public int Step;

    public string NextSceneName;


	void Start ()
    {
        GamerasContainer[0].SetActive(true);
	}


    public void NextScene()
    {
        Application.LoadLevel(NextSceneName);
    }

    public void NextCamera()
    {
        // Step is the index of the camera currently shown; the camera before it is hidden and the
        // one at Step is shown.
        Step++;

        GamerasContainer[Step - 1].SetActive(false);
        GamerasContainer[Step].SetActive(true);
    }

}
