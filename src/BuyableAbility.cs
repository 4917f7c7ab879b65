/*
 * Ties a shop entry to one of the player's abilities through its full type name, recorded in the
 * editor and resolved in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyableAbility : MonoBehaviour
{
    public string abilityTypeName;

    public Ability ability;

    public GameObject buyButton;

    public Text priceText;

    public int price;
    public bool bought;

    void OnValidate()
    {
        if (ability != null)
        {
            abilityTypeName = ability.GetType().FullName;
        }
    }

    public void Awake()
    {
        // Takes the first ability with a matching type name; with no match the inspector reference
        // is kept.
        for (int i = 0; i < Player.Instance.abilities.Count; i++)
        {
            if (Player.Instance.abilities[i].GetType().FullName.Equals(abilityTypeName))
            {
                ability = Player.Instance.abilities[i];
                break;
            }
        }
    }
}
