/*
 * Declares an empty class whose only member is a public parameterless constructor.
 */
using UnityEngine;

public class MyProperty 
{
    public MyProperty()
    {
    }
}
