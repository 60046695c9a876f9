/*
 * Defines the Distance values and the serializable Side values, numbered from None at 0 to Bottom
 * at 4.
 */
using System;

namespace Lordevan.CommonTypes
{
    public enum Distance 
    {
        Unknown, 
        Near, 
        Far,
        Next,
        Last,
    }

    [Serializable]
    public enum Side 
    {
        None,            //0
        Left,            //1
        Top,             //2
        Right,           //3
        Bottom,          //4
    }
}
