/*
 * Extension helpers that change one axis of a Transform's world or local position, z rotation or
 * scale, keeping the other two axes as read.
 */
using UnityEngine;

namespace NGUISetting
{
	/// <summary>
	/// Sets one coordinate of a transform; extension methods, so both DateSetting.SetPositionZ(t, z) and t.SetPositionZ(z) work.
	/// </summary>
	public static class DateSetting
	{
		/// <summary>
		/// Vector3 is a struct returned by a property, so each helper copies it, sets one component
		/// and assigns it back; writing t.position.x = v does not compile.
		/// </summary>
		public static void SetPositionX(this Transform t, float v) { Vector3 p = t.position; p.x = v; t.position = p; }
		public static void SetPositionZ(this Transform t, float v) { Vector3 p = t.position; p.z = v; t.position = p; }
		public static void SetLocalPositionX(this Transform t, float v) { Vector3 p = t.localPosition; p.x = v; t.localPosition = p; }
		public static void SetLocalPositionY(this Transform t, float v) { Vector3 p = t.localPosition; p.y = v; t.localPosition = p; }
		public static void SetLocalPositionZ(this Transform t, float v) { Vector3 p = t.localPosition; p.z = v; t.localPosition = p; }
		/// <summary>
		/// Euler angles are read back from the stored rotation, so x and y may return as an
		/// equivalent pair in 0..360.
		/// </summary>
		public static void SetEulerAnglesZ(this Transform t, float v) { Vector3 e = t.eulerAngles; e.z = v; t.eulerAngles = e; }
		public static void SetLocalEulerAnglesZ(this Transform t, float v) { Vector3 e = t.localEulerAngles; e.z = v; t.localEulerAngles = e; }
		public static void SetLocalScaleX(this Transform t, float v) { Vector3 s = t.localScale; s.x = v; t.localScale = s; }
		public static void SetLocalScaleY(this Transform t, float v) { Vector3 s = t.localScale; s.y = v; t.localScale = s; }
	}
}
