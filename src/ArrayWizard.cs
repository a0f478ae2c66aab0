using System;

/// <summary>
/// Helpers for the small arrays of piece ids and widgets; a change returns a new array and leaves
/// the given one as it was.
/// </summary>
public static class ArrayWizard
{
    public static T[] Add<T>(T[] array, T item)
    {
        T[] result = new T[array.Length + 1];
        array.CopyTo(result, 0);
        result[array.Length] = item;
        return result;
    }

    /// <summary>
    /// Drops every element equal to the item.
    /// </summary>
    public static int[] Remove(int[] array, int item)
    {
        return Array.FindAll(array, element => element != item);
    }

    public static bool Contains(int[] array, int item)
    {
        return Array.IndexOf(array, item) >= 0;
    }

    /// <summary>
    /// Applies the operation "+", "-", "*" or "/" with the value to every element: {-1, 1} "+" 5
    /// gives {4, 6}.
    /// </summary>
    public static int[] MassOperation(int[] array, string operation, int value)
    {
        int[] result = new int[array.Length];
        for (int i = 0; i < array.Length; i++)
        {
            switch (operation)
            {
                case "+": result[i] = array[i] + value; break;
                case "-": result[i] = array[i] - value; break;
                case "*": result[i] = array[i] * value; break;
                case "/": result[i] = array[i] / value; break;
                default: throw new ArgumentException("Unknown operation " + operation);
            }
        }
        return result;
    }
}
