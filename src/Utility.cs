using UnityEngine;

/// <summary>
/// Shared helpers: sensor colliders, layers, directions, debug drawing and text wrapping.
/// </summary>
public static class Utility
{
	/// <summary>
	/// A child of parent at its origin with a box of the given size; what touches it is reported to
	/// owner. Callers place it afterwards.
	/// </summary>
	public static GameObject CreateDummyCollider(string name, GameObject owner, Transform parent, Vector3 size, bool isTrigger)
	{
		GameObject obj = new GameObject();
		obj.name = name;
		obj.transform.parent = parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;

		BoxCollider box = obj.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = isTrigger;

		DummyCollisionEvent dummyEvent = obj.AddComponent<DummyCollisionEvent>();
		dummyEvent.messageReciever = owner;

		return obj;
	}

	public static void SetLayerRecursively(GameObject obj, string layerName)
	{
		obj.layer = LayerMask.NameToLayer(layerName);

		foreach(Transform child in obj.transform)
		{
			SetLayerRecursively(child.gameObject, layerName);
		}
	}

	public static Vector3 WorldDirectionToVector(SimpleDirection direction)
	{
		switch(direction)
		{
			case SimpleDirection.Up:
				return Vector3.up;
			case SimpleDirection.Right:
				return Vector3.right;
			case SimpleDirection.Left:
				return -Vector3.right;
			default:
				return -Vector3.up;
		}
	}

	public static void DrawRect(Rect rect, Color color)
	{
		DrawRect(rect, color, Vector3.up);
	}

	/// <summary>
	/// The rect is centred on (x, y) and turned so that its height runs along up.
	/// </summary>
	public static void DrawRect(Rect rect, Color color, Vector3 up)
	{
		Vector3 centre = new Vector3(rect.x, rect.y, 0.0f);
		Vector3 h = up.normalized * rect.height * 0.5f;
		Vector3 w = Vector3.Cross(up, Vector3.forward).normalized * rect.width * 0.5f;

		Debug.DrawLine(centre - w + h, centre + w + h, color);
		Debug.DrawLine(centre + w + h, centre + w - h, color);
		Debug.DrawLine(centre + w - h, centre - w - h, color);
		Debug.DrawLine(centre - w - h, centre - w + h, color);
	}

	/// <summary>
	/// Draws a line from each point to the next, in the colour of its start.
	/// </summary>
	public static void DrawLines(Vector3[] points, Color[] colors)
	{
		for(int i = 0; i < points.Length - 1; i++)
		{
			Debug.DrawLine(points[i], points[i + 1], colors[i]);
		}
	}

	/// <summary>
	/// Breaks lines at spaces so that none is longer than lineLength; a single longer word keeps a
	/// line of its own.
	/// </summary>
	public static string WordWrapFormat(string text, int lineLength)
	{
		string result = string.Empty;

		foreach(string paragraph in text.Split('\n'))
		{
			string line = string.Empty;

			foreach(string word in paragraph.Split(' '))
			{
				if(line.Length > 0 && line.Length + 1 + word.Length > lineLength)
				{
					result += line + "\n";
					line = word;
				}
				else
				{
					line = line.Length > 0 ? line + " " + word : word;
				}
			}

			result += line + "\n";
		}

		return result.Substring(0, result.Length - 1);
	}

	public static Vector3 ScreenToWorldPosition(Vector2 screenPoint)
	{
		return Camera.main.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0.0f));
	}
}
