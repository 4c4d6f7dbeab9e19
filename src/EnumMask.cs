/*
 * Empty PropertyAttribute subclass; it holds no data and only marks fields.
 */
using UnityEngine;

public class EnumMask : PropertyAttribute 
{

}
