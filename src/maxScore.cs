/*
 * Shows the stored "Score" value once, under a BEST heading, on the attached Text.
 */
using UnityEngine;
using UnityEngine.UI;


public class maxScore : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Text>().text = "BEST\n" + PlayerPrefs.GetInt("Score");
    }
}
