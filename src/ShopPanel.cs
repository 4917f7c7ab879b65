/*
 * A base shop panel whose hooks do nothing until overridden.
 */
using UnityEngine;

public class ShopPanel : MonoBehaviour
{
	protected bool initialized;

	public virtual void Initialize() {}

	public virtual void OnOpen() {}

	public virtual void OnClose() {}

	public virtual void Select(int index) {}
}
