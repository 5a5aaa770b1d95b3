// Stand-in for the Prime31 plugins' Utils helper, which can't run here: logObject just logs what
// it is given, listing a collection's items.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31 {
	public class Utils {
		public static void logObject(object obj) {
			if (obj is IEnumerable && !(obj is string)) {
				List<string> items = new List<string>();
				foreach (object item in (IEnumerable)obj) items.Add(item == null ? "null" : item.ToString());
				Debug.Log("[" + string.Join(", ", items) + "]");
			} else {
				Debug.Log(obj == null ? "null" : obj.ToString());
			}
		}
	}
}
