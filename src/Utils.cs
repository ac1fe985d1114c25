/*
 * Static helpers for a Unity program that do string filtering and quote scanning, path
 * relativization, UV wrapping, rotation-to-quadrant mapping, transform hierarchy walks and
 * searches, barycentric point-in-triangle and point-in-quad tests, rect union, layer setting, hex
 * colour conversion, pivot moves and a lookup of the nearest ScreenObject up the hierarchy. The
 * methods share no state. The quad tests split a quad into two triangles and pass each to the
 * triangle tests, and ColorFromHexa reads each channel through ColorValue.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Utils
{
	/// <summary>
	/// Keeps only ASCII letters (skipped when NumericOnly), ASCII digits and '-', dropping
	/// everything else; for example "a-1 b!" gives "a-1b", or "-1" with NumericOnly.
	/// </summary>
	public static string StringToAlphaNumeric(string text, bool NumericOnly = false)
	{
		System.Text.StringBuilder output = new System.Text.StringBuilder(text.Length);
		// Keep only alpha numerical characters and minus
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (!NumericOnly)
			{
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
				{
					output.Append(c);
					continue;
				}
			}
			if ((c >= '0' && c <= '9'))
			{
				output.Append(c);
				continue;
			}
			if (c == '-')
			{
				output.Append(c);
				continue;
			}
		}
		return output.ToString();
	}
	
	/// <summary>
	/// Maps degrees to a quadrant index: [45,135] gives 1, (135,225] gives 2, (225,315] gives 3,
	/// and anything else, including negatives and values above 315, gives 0.
	/// </summary>
	public static int ConvertQuadrantRotation(float rot)
	{
		int rt = 0;
		if (rot >= 45 && rot <= 135) { rt = 1; }
		else if (rot > 135 && rot <= 225) { rt = 2; }
		else if (rot > 225 && rot <= 315) { rt = 3; }
		return rt;
	}
	
	/// <summary>
	/// Wraps into the 0..1 range by dropping the whole part; for example -1.25 gives cutoff -1, UV
	/// -0.25 and a result of 0.75, and 2.3 gives 0.3, while 0 and 1 pass through unchanged.
	/// </summary>
	public static float ClampUV(float UV)
	{
		int cutoff = 0;
		
		if (UV < 0)
		{
			cutoff = (int)UV;
			UV -= cutoff;
			return 1+UV;
		}
		else if (UV > 1)
		{
			return UV - (int)UV;
		}
		return UV;
	}
	
	/// <summary>
	/// Recurses to the root first, so names come out root-first and joined by a backslash, as in
	/// "Root\Panel\Button".
	/// </summary>
	public static string GetFullName(Transform obj)
	{
		if (obj.parent == null)
		{
			return obj.name;
		}
		else
		{
			return GetFullName(obj.parent) + "\\" + obj.name;
		}
	}

	public static bool IsPowerOf2(int x)
	{
		// x & (x-1) clears the lowest set bit, so zero means exactly one bit was set: 8 & 7 is 0
		// (true) and 6 & 5 is 4 (false); x != 0 rejects zero.
		return (x & (x - 1)) == 0 && x != 0;
	}
	
	/// <summary>
	/// Returns relativeTo as seen from the directory absolutePath; for example "C:/a/b" and
	/// "C:/a/c/d.txt" give one ".." for b, then "c", then "d.txt", which is "..\c\d.txt" when the
	/// separator is a backslash.
	/// </summary>
	public static string MakeRelativePath(string absolutePath, string relativeTo, bool caseSensitive = false)
	{
		char directorySeparatorChar = System.IO.Path.DirectorySeparatorChar;
		// Both separator styles are folded into the platform one so that Split treats mixed input
		// the same way.
		absolutePath = absolutePath.Replace('/', directorySeparatorChar).Replace('\\', directorySeparatorChar);
		relativeTo = relativeTo.Replace('/', directorySeparatorChar).Replace('\\', directorySeparatorChar);
		
		System.StringComparison comparer;
		if (caseSensitive)
		{
			comparer = System.StringComparison.InvariantCulture;
		}
		else
		{
			comparer = System.StringComparison.InvariantCultureIgnoreCase;
		}

		string[] absoluteDirectories = absolutePath.Split(directorySeparatorChar);
		string[] relativeDirectories = relativeTo.Split(directorySeparatorChar);

		//Get the shortest of the two paths
		int length = absoluteDirectories.Length < relativeDirectories.Length ? absoluteDirectories.Length : relativeDirectories.Length;

		//Use to determine where in the loop we exited
		int lastCommonRoot = -1;
		int index;

		//Find common root
		for (index = 0; index < length; index++)
		{
			if (string.Equals(absoluteDirectories[index], relativeDirectories[index], comparer))
				lastCommonRoot = index;
			else
				break;
		}

		//If we didn't find a common prefix then return the path unchanged
		if (lastCommonRoot == -1)
		{
			// The returned path has its separators normalized even though nothing else changes.
			return absolutePath;
		}

		//Build up the relative path
		System.Text.StringBuilder relativePath = new System.Text.StringBuilder();

		//Add on the ..
		for (index = lastCommonRoot + 1; index < absoluteDirectories.Length; index++)
		{
			// An empty segment from a trailing separator adds no "..".
			if (absoluteDirectories[index].Length > 0)
			{
				relativePath.Append(".." + directorySeparatorChar);
			}
		}

		//Add on the folders
		for (index = lastCommonRoot + 1; index < relativeDirectories.Length - 1; index++)
		{
			relativePath.Append(relativeDirectories[index] + directorySeparatorChar);
		}
		// relativeTo equal to, or an ancestor of, absolutePath leaves only the ".." steps.
		if (lastCommonRoot < relativeDirectories.Length - 1)
		{
			relativePath.Append(relativeDirectories[relativeDirectories.Length - 1]);
		}
		return relativePath.ToString();
	}
	
	public static int EndQuoteIndex(string str, int startpos)
	{
		// Scans from the character after startpos, treating a doubled quote as an escaped quote
		// and skipping both; for the text "a""b" with startpos 0, the pair at 2 and 3 is skipped
		// and 5 is returned; with no closing quote the result is str.Length.
		for (int i = (startpos + 1); i < str.Length; i++)
		{
			if (str[i] == '\"')
			{
				// Check if i isn't the last character in the string
				// AND if the character after quote is also quote
				if (i != str.Length-1 && str[i+1] == '\"')
				{
					i++;
					continue;
				}
				else
				{
					return i;
				}
			}
		}
		return str.Length;
	}
	
	public static List<T> SearchAllObjects<T>(Transform root) where T : Component
	{
		List<T> objectList = new List<T>();
		// Collects depth-first, with each node's own components added before those of its
		// children.
		SearchAllObjects<T>(root, objectList);
		
		return objectList;
	}
	
	/// Checking only for given Transform and children, no parent
	public static T FindObject<T>(Transform root, bool inChildren = false) where T : Component
	{
		// Tries root, then each direct child in order; with inChildren set, a child's own children
		// are checked before the next sibling is tried.
		if (root.GetComponent<T>() != null) { return root.GetComponent<T>(); }
		foreach (Transform child in root)
		{
			T obj = child.GetComponent<T>();
			if (obj != null)
			{
				return obj;
			}
			if (inChildren)
			{
				obj = FindObject<T>(child);
				if (obj != null)
				{
					return obj;
				}
			}
		}
		return null;
	}
	
	public static T FindInScene<T>(string name ) where T : MonoBehaviour
	{
		// FindObjectsOfType skips inactive objects, so only an active object whose name matches
		// exactly is returned, otherwise null.
		T[] screens = Object.FindObjectsOfType( typeof (T) ) as T[];
	 
		foreach (T node in screens)
		{
			if( node.name == name )
				return node;
		}
	 
		return null;
	 }
	 
	public static void SearchAllObjects<T>(Transform root, List<T> list) where T : Component
	{
		T[] objects = root.GetComponents<T>();
		if (objects.Length > 0)
		{
			list.AddRange(objects);
		}

		foreach (Transform child in root)
		{
			SearchAllObjects<T>(child, list);
		}
	}
	
	public static void SetActiveHierarchy(Transform root, bool val)
	{
		// Each descendant is set as well, not just root, so each one's own active flag ends up
		// equal to val.
		root.gameObject.SetActive(val);
		foreach (Transform child in root)
		{
			SetActiveHierarchy(child, val);
		}
	}
	
	public static bool PointInTriangle(Vector3 point, Vector3 a, Vector3 b, Vector3 c)
	{
	    // Compute vectors        
	    Vector3 v0 = c - a;
	    Vector3 v1 = b - a;
	    Vector3 v2 = point - a;
	
	    // Compute dot products
	    float dot00 = Vector3.Dot(v0, v0);
	    float dot01 = Vector3.Dot(v0, v1);
	    float dot02 = Vector3.Dot(v0, v2);
	    float dot11 = Vector3.Dot(v1, v1);
	    float dot12 = Vector3.Dot(v1, v2);
	
	    // Compute barycentric coordinates
	    float invDenom = 1 / (dot00 * dot11 - dot01 * dot01);
	    float u = (dot11 * dot02 - dot01 * dot12) * invDenom;
	    float v = (dot00 * dot12 - dot01 * dot02) * invDenom;
	
	    // Check if point is in triangle
	    return (u >= 0) && (v >= 0) && (u + v < 1);
	}
	
	
	public static bool PointInQuad(Vector3 point, Vector3[] quad)
	{
	    // The quad must have four vertices in order, and it is split along the diagonal 0-2 into
	    // triangles 0,1,2 and 2,3,0.
	    if (PointInTriangle(point, quad[0], quad[1], quad[2])) { return true; }
	    else { return PointInTriangle(point, quad[2], quad[3], quad[0]); }
	}
	
	public static bool PointInTriangle2D(Vector2 point, Vector2 a, Vector2 b, Vector2 c)
	{
	    // Compute vectors        
	    Vector2 v0 = c - a;
	    Vector2 v1 = b - a;
	    Vector2 v2 = point - a;
	
	    // Compute dot products
	    float dot00 = Vector2.Dot(v0, v0);
	    float dot01 = Vector2.Dot(v0, v1);
	    float dot02 = Vector2.Dot(v0, v2);
	    float dot11 = Vector2.Dot(v1, v1);
	    float dot12 = Vector2.Dot(v1, v2);
	
	    // Compute barycentric coordinates
	    float invDenom = 1 / (dot00 * dot11 - dot01 * dot01);
	    float u = (dot11 * dot02 - dot01 * dot12) * invDenom;
	    float v = (dot00 * dot12 - dot01 * dot02) * invDenom;
	
	    // Check if point is in triangle
	    return (u >= 0) && (v >= 0) && (u + v < 1);
	}

	public static bool PointInQuad2D(Vector2 point, Vector2[] quad)
	{
	    if (PointInTriangle2D(point, quad[0], quad[1], quad[2])) { return true; }
	    else { return PointInTriangle2D(point, quad[2], quad[3], quad[0]); }
	}
	
	public static bool PointInQuad2D(Vector2 point, Vector3[] quad)
	{
	    // The Vector3 corners convert implicitly to Vector2, so z is ignored.
	    if (PointInTriangle2D(point, quad[0], quad[1], quad[2])) { return true; }
	    else { return PointInTriangle2D(point, quad[2], quad[3], quad[0]); }
	}
	
	public static Rect RectangleUnion(Rect rect, Rect rect2)
	{
		float xMin = Mathf.Min(rect.xMin, rect2.xMin);
		float xMax = Mathf.Max(rect.xMax, rect2.xMax);
		float yMin = Mathf.Min(rect.yMin, rect2.yMin);
		float yMax = Mathf.Max(rect.yMax, rect2.yMax);
		
		// The result is the smallest rect holding both, including any gap between them.
		return new Rect(xMin, yMin, xMax-xMin, yMax-yMin);
	}
	
/// <summary>
/// Sets the layer of given object and also of those object's childs (like *Set Layer Recursively*)
/// </summary>
	public static void SetLayerRecursively(this GameObject go, int layer, int ignorelayer = 0)
	{
		// An object already on ignorelayer keeps its layer and its whole subtree is skipped;
		// passing 0 turns this off, so layer 0 itself can never be ignored.
		if (ignorelayer != 0 && go.layer == ignorelayer) { return; }
		go.layer = layer;
		foreach (Transform child in go.transform)
		{
			SetLayerRecursively(child.gameObject, layer, ignorelayer);
		}
	}
	
/// <summary>
/// Converts from Hexa (string) to Color (float)
/// </summary>	
	public static float ColorValue(string val)
	{
		// Parses base-16, so "ff" gives 1.0 and "80" gives 128/255 ≈ 0.502; text that is not hex
		// throws a FormatException.
		return System.Convert.ToInt32(val,16) / 255.0f;
	}
	
/// <summary>
/// Reads a hexa string and returns a color (alpha is considered)
/// </summary>	
	public static Color ColorFromHexa(string hexa)
	{
		// Expects at least eight hex digits in RRGGBBAA order with no prefix; a shorter string
		// makes Substring throw.
		return new Color(ColorValue(hexa.Substring(0,2)), ColorValue(hexa.Substring(2,2)), ColorValue(hexa.Substring(4,2)), ColorValue(hexa.Substring(6,2)));
	}
	
/// <summary>
/// Returns color value as hexa string (including alpha channel)
/// </summary>	
	public static string ColorToHexa(Color c)
	{
		// Casting truncates rather than rounds, so 0.5 becomes 127, which is "7f", written in
		// lowercase.
		return string.Format("{0:x2}{1:x2}{2:x2}{3:x2}", (int)(c.r*255), (int)(c.g*255), (int)(c.b*255), (int)(c.a*255));
	}
	
	public static void SetPivot(Transform main, Vector3 newPivotPos)
	{
		// Moves main onto the new pivot, then shifts each direct child back by the same offset so
		// the children keep their world positions; grandchildren follow their parents, so they
		// need no shift.
		Vector3 change = main.position - newPivotPos;
		main.position = newPivotPos;
		foreach (Transform child in main)
		{
			child.position += change;
		}
	}
	
	public static ScreenObject GetScreenObject(Transform tr)
	{
		// Checks tr itself first, then walks up through its parents, and returns null if no
		// ScreenObject is found up to the root.
		ScreenObject scrReference = tr.GetComponent<ScreenObject>();
		if (scrReference != null)
		{
			return scrReference;
		}
		else
		{
			if (tr.parent != null)
			{
				return GetScreenObject(tr.parent);
			}
			else
			{
				return null;
			}
		}
	}
}
