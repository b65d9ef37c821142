/*
 * Integer 2D coordinate held as a reference type but compared by value. Two separate instances at
 * (3, 4) are equal under == and Equals and hash alike, and null equals only null.
 */
using UnityEngine;

/// <summary>
/// 整数の2次元ベクトル (ヘックスマップの座標など).
/// 参照型で、== と Equals は x, y の値で比べる (null とも比べられる).
/// </summary>
public class Vector2i
{
	public int x;
	public int y;

	public Vector2i()
	{
	}

	public Vector2i(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	/// <summary>
	/// 成分ごとの差 a - b.
	/// </summary>
	public static Vector2i operator -(Vector2i a, Vector2i b)
	{
		return new Vector2i(a.x - b.x, a.y - b.y);
	}

	public static bool operator ==(Vector2i a, Vector2i b)
	{
		// Catches the same instance and the both-null case before any field is read.
		if (ReferenceEquals(a, b))
		{
			return true;
		}
		// Exactly one side is null here, so the result is false instead of a dereference.
		if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
		{
			return false;
		}
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(Vector2i a, Vector2i b)
	{
		return !(a == b);
	}

	/// <summary>
	/// 浮動小数のベクトルへ変換.
	/// </summary>
	public static explicit operator Vector2(Vector2i v)
	{
		return new Vector2(v.x, v.y);
	}

	public override bool Equals(object obj)
	{
		Vector2i other = obj as Vector2i;
		return !ReferenceEquals(other, null) && x == other.x && y == other.y;
	}

	public override int GetHashCode()
	{
		// Example: (1, 2) hashes to 397 ^ 2 = 399.
		return (x * 397) ^ y;
	}

	public override string ToString()
	{
		return "(" + x + ", " + y + ")";
	}
}
