/*
 * Switches a bot between its move abilities, preferring the move type used by its current
 * path-finding target. Each Act tick first retries any pending switch. It then refreshes the
 * cached target Animal when the path-find target has changed. Finally it walks that animal's
 * active move abilities in order and switches to the first type this bot also has. MoveTypeChanged
 * is raised on every switch request, including deferred ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Абилка добавляющая бота возможность смены типов передвижения
/// </summary>
[Prefix("Смена типа передвижения", "Change move type. Необходима для переключения между несколькими способами передвижения. Лучше выключить, если включен только один способ.")]
[TargetRefresh(refreshType = RefreshMask.All, preferredRefresh = PassiveAbility.RefreshType.TimedDelay, refreshMax = 5, refreshMin = 0.2f, refreshTime = 0.5f)]
public class ChangeMoveTypeAbility : PassiveAbility
{
    #region Properties
    PathFindAbility pathFind;
    public Action<BaseMoveAbility> MoveTypeChanged;
    Transform prevTarget;
    internal Animal targetAnimal;
    internal BaseMoveAbility targetMove;
    internal BaseMoveAbility currentMove;
    List<BaseMoveAbility> moves;
    #endregion

    #region Ability methods
    public override void AbilityAwake()
    {
        base.AbilityAwake();
        pathFind = GetAbility<PathFindAbility>();
        moves = GetAbilities<BaseMoveAbility>();
    }
    public override void Act()
    {
        base.Act();
        if (targetMove != null)
        {
            ChangeMoveType(targetMove);
        }
        // The target Animal is looked up only when the path-find target changes, not every tick. A
        // null target gives a null targetAnimal.
        if (prevTarget != pathFind.target)
        {
            prevTarget = pathFind.target;
            targetAnimal = prevTarget != null ? pathFind.target.GetComponent<Animal>() : null;
        }
        if (targetAnimal != null)
        {
            var otherMoves = targetAnimal.GetAbilities<BaseMoveAbility>();
            if (otherMoves != null)
            {
                // Example: if the target's active moves are of types A then B and this bot has
                // only B, A finds no match and is removed. B then matches, is chosen and the loop
                // breaks.
                otherMoves.RemoveAll(o => !o.active);
                while (otherMoves.Count > 0 && moves.Count > 0)
                {
                    BaseMoveAbility currMove = moves.Find(o => o.GetType() == otherMoves[0].GetType());
                    if (currMove != null)
                    {
                        ChangeMoveType(currMove);
                        break;
                    }
                    otherMoves.RemoveAt(0);
                }
            }
        }
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Метод для использования классом Ai для смены типа передвижения
    /// </summary>
    public void ChangeMoveType(BaseMoveAbility move)
    {
        // For non-player bots, a move still held off by some other deactivator is not switched to
        // now. It is stored in targetMove and retried by Act each tick. currentMove and the event
        // are updated either way.
        if (!playerAbility && move.deactivators.Exists(o => o != this))
        {
            targetMove = move;
        }
        else
        {
            targetMove = null;
            // Every other move gets this ability as a deactivator and the chosen one loses it. The
            // chosen move can still be held off by deactivators from other abilities.
            foreach (BaseMoveAbility m in moves)
            {
                if (m != move)
                {
                    m.AddDeactivator(this);
                }
            }
            move.RemoveDeactivator(this);
        }
        currentMove = move;
        if (MoveTypeChanged != null)
        {
            MoveTypeChanged(move);
        }
    }
    #endregion
}
