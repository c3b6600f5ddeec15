/*
 * Holds a string set at construction and returns it from ToString.
 */
using UnityEngine;

public class Field {
	private readonly string parameter;

	public Field (string parameter) {
		this.parameter = parameter;
	}
	public override string ToString() {
		return parameter;
	}
}
