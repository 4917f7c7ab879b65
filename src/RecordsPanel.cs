/*
 * Writes a run's distance, kill count and ally count into UI text fields, with an overload that
 * also fills the reward text before delegating to the three-value version.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecordsPanel : MonoBehaviour
{
    public Text distanceText;
    public Text killedText;
    public Text spawnedText;
    public Text rewardText;

    public void Set(int meters, int killedAnimals, int spawnedAnimals)
    {
        distanceText.text = meters + " meters";
        killedText.text = killedAnimals + " killed";
        spawnedText.text = spawnedAnimals + " allies";
    }

    public void Set(int meters, int killedAnimals, int spawnedAnimals, int reward)
    {
        rewardText.text = reward.ToString();
        Set(meters, killedAnimals, spawnedAnimals);
    }
}
