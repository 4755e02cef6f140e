using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Small shared helpers: clearing layout children, copying config rows and int arrays, and
/// capped changes of a current value.
/// </summary>
public static class PublicFuction
{
    /// <summary>
    /// Destroys every child of parent. As with any Destroy, they go at the end of the frame.
    /// </summary>
    public static void DeleteChildrens(Transform parent)
    {
        foreach (Transform child in parent)
        {
            Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// A copy that shares nothing with the source, so changing its stats or arrays leaves the
    /// source row as it was.
    /// </summary>
    public static HeroInfo CopyHeroInfo(HeroInfo heroInfo)
    {
        return Json.RestoreFrom<HeroInfo>(Json.SaveTo(heroInfo));
    }

    /// <summary>
    /// A copy of the HeroInfo config row with that id.
    /// </summary>
    public static HeroInfo CopyHeroConfig(int heroID)
    {
        return CopyHeroInfo(ConfigManager.GetHero(heroID));
    }

    /// <summary>
    /// Copies every property and field of source into target.
    /// </summary>
    public static void CopyProp(BuildingInfo target, BuildingInfo source)
    {
        foreach (PropertyInfo property in typeof(BuildingInfo).GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (property.CanRead && property.CanWrite)
                property.SetValue(target, property.GetValue(source));
        }
        foreach (FieldInfo field in typeof(BuildingInfo).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            field.SetValue(target, field.GetValue(source));
        }
    }

    /// <summary>
    /// curr raised by amount, but not above max. For example, max 100, curr 90 and amount 18
    /// give 100.
    /// </summary>
    public static float AddByPecent(float max, float curr, float amount)
    {
        float result = curr + amount;
        return result > max ? max : result;
    }

    /// <summary>
    /// curr lowered by amount, but not below 0. max is taken for symmetry with AddByPecent.
    /// </summary>
    public static float ReduceByPecent(float max, float curr, float amount)
    {
        float result = curr - amount;
        return result < 0 ? 0 : result;
    }

    /// <summary>
    /// Removes every element equal to value; a null array is left as it is.
    /// </summary>
    public static void RemoveArrayElement(ref int[] array, int value)
    {
        if (array == null)
            return;

        List<int> list = new List<int>(array);
        list.RemoveAll(element => element == value);
        array = list.ToArray();
    }

    /// <summary>
    /// The elements of a followed by those of b.
    /// </summary>
    public static int[] CombineArray(int[] a, int[] b)
    {
        int[] result = new int[a.Length + b.Length];
        a.CopyTo(result, 0);
        b.CopyTo(result, a.Length);
        return result;
    }
}
