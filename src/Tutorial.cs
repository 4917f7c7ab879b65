/*
 * Pauses the game while stepping through tutorial panels one at a time. OnEnable stores the game
 * state and time scale, then sets timeScale to 0. NextPanel advances, and after the last panel it
 * either restores the saved time scale and state and hides itself, or hands over to ExitTutorial
 * when the tutorial was enabled in the Tutorial state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GameCore;

/// <summary>
/// Обучение при начале игры
/// </summary>
public class Tutorial : MonoBehaviour {

    [SerializeField]
    [ColorBackground (ColorBackground.ColorType.DebugOnly)]
    private int currentPanel = 0;
    public GameObject[] panels;

    public List<string> typesWhiteList;

    private GameManager.GameState stateOnEnabling;
    private float timeScaleOnEnabling;

    void OnEnable()
    {
        stateOnEnabling = GameManager.Instance.state;
        timeScaleOnEnabling = Time.timeScale;
        Time.timeScale = 0f;

        currentPanel = 0;
        UpdatePanels();
    }

	void OnValidate () {
        currentPanel = Mathf.Clamp(currentPanel, 0, panels.Length - 1);
        UpdatePanels();
	}

    private void UpdatePanels()
    {
        foreach (GameObject panel in panels)
        {
            panel.SetActive(false);
        }
        panels[currentPanel].SetActive(true);
    }

    public void NextPanel()
    {
        currentPanel++;
        if (currentPanel >= panels.Length)
        {
            currentPanel = 0;
            // In the Tutorial state, this method restores neither the time scale nor the object's
            // active state.
            if (stateOnEnabling != GameManager.GameState.Tutorial)
            {
                Time.timeScale = timeScaleOnEnabling;
                gameObject.SetActive(false);
                GameManager.Instance.SetGameState(stateOnEnabling);
            }
            else
            {
                GameManager.Instance.ExitTutorial();
            }
        }

        UpdatePanels();
    }

}
