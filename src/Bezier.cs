using System.Collections.Generic;
using UnityEngine;

// Cubic Bezier curves of the loaded level: an object whose name contains "bezier" holds its
// control points as children, in order (p0, p1, p2, p3, then p4..p6 continuing from p3, and so on).
public class Bezier {
	const int samplesPerSegment = 20;

	// One array of sampled points per curve built.
	public static List<Vector3[]> curves = new List<Vector3[]>();

	public static void createBeziers(string name) {
		foreach (Object o in Object.FindObjectsOfType(typeof(Transform))) {
			Transform t = (Transform)o;
			string n = t.name.ToLower();
			if (n.IndexOf("bezier") < 0 || n.IndexOf(name.ToLower()) < 0) continue;

			List<Vector3> points = new List<Vector3>();
			foreach (Transform child in t) points.Add(child.position);
			if (points.Count < 4) continue;

			List<Vector3> samples = new List<Vector3>();
			for (int i = 0; i + 3 < points.Count; i += 3) {
				for (int s = (i == 0 ? 0 : 1); s <= samplesPerSegment; s++) {
					samples.Add(point(points[i], points[i + 1], points[i + 2], points[i + 3], (float)s / samplesPerSegment));
				}
			}
			curves.Add(samples.ToArray());
		}
	}

	public static void clearBeziers() {
		curves.Clear();
	}

	static Vector3 point(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
		float u = 1 - t;
		return p0 * (u * u * u) + p1 * (3 * u * u * t) + p2 * (3 * u * t * t) + p3 * (t * t * t);
	}
}
