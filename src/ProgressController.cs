/*
 * Sets the fill of the first Image on its object or children, found in Awake, from a percent: 50
 * gives 0.5.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressController : MonoBehaviour
{
    private Image progressBar;

    void Awake()
    {
        progressBar = GetComponentInChildren<Image>();
    }

    public void ResetProgress()
    {
        progressBar.fillAmount = 0f;
    }

    public void UpdateDownloadProgress(int percent)
    {
        progressBar.fillAmount = percent / 100f;
    }
}
