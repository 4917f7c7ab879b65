using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// A call an editor stores in a button's onClick: target, method and one fixed argument. It is
/// serialized with the button, so a copy made by Instantiate calls the copy's own target.
/// </summary>
public class PersistentCall : MonoBehaviour
{
    public Object target;
    public string method;
    public Object objectArgument;
    public string argument;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(Call);
    }

    public void Call()
    {
        if (target == null)
        {
            return;
        }
        int count = objectArgument != null || !string.IsNullOrEmpty(argument) ? 1 : 0;
        MethodInfo call = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .First(m => m.Name == method && m.GetParameters().Length == count);
        object[] args = new object[count];
        if (count == 1)
        {
            Type type = call.GetParameters()[0].ParameterType;
            args[0] = objectArgument != null ? objectArgument : Convert.ChangeType(argument, type, CultureInfo.InvariantCulture);
        }
        call.Invoke(target, args);
    }
}
