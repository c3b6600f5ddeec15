/*
 * Defines two Unity property attributes that only store tooltip text; the ranged one also stores a
 * float minimum and maximum.
 */
using UnityEngine;

public class RangedTooltipAttribute : PropertyAttribute
{
    public readonly float min;				// a number
    public readonly float max;
    public readonly string text;
	
	public RangedTooltipAttribute (string text, float min, float max) {
        this.text = text;
        this.min = min;
        this.max = max;
    }
}

public class TooltipAttribute : PropertyAttribute
{
    public readonly string text;
	
	public TooltipAttribute (string text) {
        this.text = text;
    }
}
