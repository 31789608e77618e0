// Sets serialized fields by name, as the scene and prefab files do in Unity.
using System;
using System.Reflection;

public static class Serialized
{
    /// <summary>
    /// DeclaredOnly limits each lookup to one type, so the loops walk BaseType to reach private
    /// fields declared on base classes.
    /// </summary>
    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>
    /// Returns the target for chaining; the most derived declaration of the name wins over a
    /// same-named base field.
    /// </summary>
    public static T Set<T>(this T target, string field, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(field, Flags);
            if (info != null)
            {
                info.SetValue(target, value);
                return target;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static object Get(this object target, string field)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(field, Flags);
            if (info != null)
            {
                return info.GetValue(target);
            }
        }
        // Thrown when no type in the chain declares the field, naming the runtime type.
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
