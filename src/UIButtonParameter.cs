/*
 * Component holding an arbitrary value and its Type for a button.
 */
using UnityEngine;
using System;

public class UIButtonParameter : CEIBehaviour
{
	public object value;	// キー
	public Type type;		// 値の型
}
