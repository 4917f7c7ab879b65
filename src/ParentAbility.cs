using System.Collections.Generic;

/// <summary>
/// Keeps the animal's young brood; grown up, the children join its group and their mothers
/// follow it again.
/// </summary>
[Prefix("Родитель", "Parent", PrefixAttribute.PrefixType.Show)]
public class ParentAbility : Ability
{
    public List<ChildAbility> childs = new List<ChildAbility>();

    public void GrowChilds()
    {
        GetAllysAbility group = GetAbility<GetAllysAbility>();
        foreach (ChildAbility child in childs)
        {
            if (child == null || child.GetAbility<Health>().Value <= 0f)
            {
                continue;
            }
            AgeAbility age = child.GetAbility<AgeAbility>();
            if (age != null)
            {
                age.Grow();
            }
            // Ending the child ability hands the child back its ally behaviour.
            child.AddDeactivator(this);
            if (child.parentFemale != null)
            {
                child.parentFemale.GetAbility<AllyAbility>().RemoveDeactivator(child);
                child.parentFemale.GetAbility<PeacefulAbility>().RemoveDeactivator(child);
                child.parentFemale.GetAbility<PathFindAbility>().SetTarget(this, animal.animalTransform);
            }
            if (group != null)
            {
                group.AddAlly(child.GetAbility<AllyAbility>());
            }
        }
        childs.Clear();
    }
}
