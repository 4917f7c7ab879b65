/*
 * Editor-created asset holding project-wide settings: the AngryAnimal flag, a cloud sheet id, a
 * starting-money amount, the menu and in-game music clips and the music license text, each
 * labelled through the Prefix attribute.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game Settings", fileName = "GameSettings")]
public class GameManagerSettings : ScriptableObject
{
    [Prefix("AngryAnimal", "True если проект — AngryAnimal", PrefixAttribute.PrefixType.Show)]
    public bool isAngryAnimal;

    [Prefix("CloudId", "Id таблицы из гугл таблиц. Ткни лида, чтобы выдал тебе такую", PrefixAttribute.PrefixType.Show)]
    public string cloudId;

    [Prefix("Стартовые деньги Amazon", "Стартовые деньги амазон версии", PrefixAttribute.PrefixType.Show)]
    public int amazonStartMoney;

    [Prefix("Музыка в меню", null, PrefixAttribute.PrefixType.Show)]
    public AudioClip inMenuMusic;

    [Prefix("Музыка в игре", null, PrefixAttribute.PrefixType.Show)]
    public AudioClip inGameMusic;

    [Prefix("Лицензия на музыку", null, PrefixAttribute.PrefixType.Show)]
    public string licensesText;
}
