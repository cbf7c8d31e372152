/*
 * Immediate-mode drawing helpers on Unity's GL API. Each primitive sets the pass of one shared
 * flat-colour material, opens a GL batch, emits vertices and closes the batch. Compound shapes
 * compute points in a local XY plane, place them with a TRS matrix built from a centre and
 * rotation, and pass them to the line, quad and triangle primitives. GL output only appears when
 * issued during rendering, for example from OnPostRender.
 */
using System.Collections.Generic;
using UnityEngine;

public static class YRendering {
	/// <summary>
	/// Created lazily from the internal colored shader. Unity's null check is also true for a
	/// destroyed material, so it is rebuilt in that case.
	/// </summary>
	static Material drawingMaterial;
	public static Material DrawingMaterial {
		get {
			if (drawingMaterial == null) {
				drawingMaterial = new Material(Shader.Find("Hidden/Internal-Colored"));
			}
			return drawingMaterial;
		}
	}

	public static void DrawLine (Vector3 pointA, Vector3 pointB, Color color) {
		DrawingMaterial.SetPass(0);
		GL.Begin(GL.LINES);
		GL.Color(color);
		GL.Vertex3(pointA.x, pointA.y, pointA.z);
		GL.Vertex3(pointB.x, pointB.y, pointB.z);
		GL.End();
	}

	/// <summary>
	/// GL.LINES joins points in pairs, so callers pass both ends of each segment: a closed square
	/// takes eight points, and an unpaired last point draws nothing.
	/// </summary>
	public static void DrawLines (Color color, params Vector3[] points) {
		DrawingMaterial.SetPass(0);
		GL.Begin(GL.LINES);
		GL.Color(color);
		for (int i = 0; i < points.Length; ++i) {
			GL.Vertex3(points[i].x, points[i].y, points[i].z);
		}
		GL.End();
	}

	/// <summary>
	/// Draws the segment as a filled quad whose width is the distance from pA to pB and whose
	/// height is thickness, centred on the midpoint and turned to the segment's angle.
	/// </summary>
	public static void DrawLine2D (Vector2 pA, Vector2 pB, float thickness, Color color) {
		
		Vector2 direction  = (pB - pA);
		Vector2 normalized = direction.normalized;
		float magnitude    = direction.magnitude;
		Vector2 midPoint   = pA + normalized * (magnitude * 0.5f);
		
		// Acos only yields 0 to π, so a downward segment is mirrored. Example: pA (0,1) to pB
		// (0,0) gives acos 0 = π/2, then 2π - π/2 = 3π/2, which is 270°.
		float angle = Mathf.Acos(Vector2.Dot(normalized, Vector2.right));
		if (pA.y > pB.y) {
			angle = Mathf.PI * 2f - angle;
		}
			
		Quaternion rotation = Quaternion.Euler(0f, 0f, angle * Mathf.Rad2Deg);

		DrawQuad(midPoint, magnitude, thickness, rotation, color, false);
	}
	
	public static void DrawQuad (Vector3 topLeft, Vector3 topRight, Vector3 bottomRight, Vector3 bottomLeft, Color color, bool wireframe) {
		if (!wireframe) {
			DrawingMaterial.SetPass(0);
			// Vertices go bottom-left, top-left, top-right, bottom-right, one winding order around
			// the quad.
			GL.Begin(GL.QUADS);
			GL.Color(color);
			GL.Vertex3(bottomLeft.x, bottomLeft.y, bottomLeft.z);
			GL.Vertex3(topLeft.x, topLeft.y, topLeft.z);
			GL.Vertex3(topRight.x, topRight.y, topRight.z);
			GL.Vertex3(bottomRight.x, bottomRight.y, bottomRight.z);
			GL.End();
		} else {
			DrawLines(color, topLeft, topRight, topRight, bottomRight, bottomRight, bottomLeft, bottomLeft, topLeft);
		}
	}
	
	/// <summary>
	/// Axis-aligned at center.z; sizes are made positive first, so widths of -4 and 4 draw the same
	/// quad.
	/// </summary>
	public static void DrawQuad (Vector3 center, float width, float height, Color color, bool wireframe) {
		float halfWidth = Mathf.Abs(width) * 0.5f;
		float halfHeight = Mathf.Abs(height) * 0.5f;
		
		DrawQuad(new Vector3(center.x - halfWidth, center.y + halfHeight, center.z),
		         new Vector3(center.x + halfWidth, center.y + halfHeight, center.z),
		         new Vector3(center.x + halfWidth, center.y - halfHeight, center.z),
		         new Vector3(center.x - halfWidth, center.y - halfHeight, center.z),
		         color, wireframe);
	}
	
	/// <summary>
	/// Corners sit around the origin in local XY, are rotated, and are then moved to center. Sizes
	/// are not made positive here, so a negative width swaps left and right.
	/// </summary>
	public static void DrawQuad (Vector3 center, float width, float height, Quaternion rotation, Color color, bool wireframe) {
		float halfWidth = width * 0.5f;
		float halfHeight = height * 0.5f;
		
		Vector3 bottomLeft = new Vector3(-halfWidth, -halfHeight);
		Vector3 topLeft = new Vector3(-halfWidth, halfHeight);
		Vector3 topRight = new Vector3(halfWidth, halfHeight);
		Vector3 bottomRight = new Vector3(halfWidth, -halfHeight);
		
		Matrix4x4 trs = Matrix4x4.TRS(center, rotation, Vector3.one);
		
		bottomLeft = trs.MultiplyPoint3x4(bottomLeft);
		topLeft = trs.MultiplyPoint3x4(topLeft);
		topRight = trs.MultiplyPoint3x4(topRight);
		bottomRight = trs.MultiplyPoint3x4(bottomRight);
		
		DrawQuad(topLeft, topRight, bottomRight, bottomLeft, color, wireframe);
	}
	
	public static void DrawQuad (Vector3 center, Vector2 size, Quaternion rotation, Color color, bool wireframe) {
		DrawQuad(center, size.x, size.y, rotation, color, wireframe);
	}
	
	public static void DrawQuad (Vector3 center, Vector2 size, Color color, bool wireframe) {
		DrawQuad(center, size.x, size.y, Quaternion.Euler(0f, 0f, 0f), color, wireframe);
	}
	
	/// <summary>
	/// rect.center converts to a Vector3 with z 0.
	/// </summary>
	public static void DrawQuad (Rect rect, Color color, bool wireframe) {
		DrawQuad(rect.center, rect.width, rect.height, color, wireframe);
	}
	
	public static void DrawQuad (Rect rect, Quaternion rotation, Color color, bool wireframe) {
		DrawQuad(rect.center, rect.width, rect.height, rotation, color, wireframe);
	}
	
	public static void DrawTriangle (Vector3 p0, Vector3 p1, Vector3 p2, Color color, bool wireframe) {
		if (wireframe) {
			DrawLines(color, p0, p1, p1, p2, p2, p0);
			return;
		}
		DrawingMaterial.SetPass(0);
		GL.Begin(GL.TRIANGLES);
		GL.Color(color);
		GL.Vertex3(p0.x, p0.y, p0.z);
		GL.Vertex3(p1.x, p1.y, p1.z);
		GL.Vertex3(p2.x, p2.y, p2.z);
		GL.End();
	}

	/// <summary>
	/// Builds an isosceles triangle in local XY. Height runs along X from -height/2 to height/2,
	/// the base is the vertical edge at -height/2, and the apex is at (height/2, 0). Example: base
	/// 2, height 4 gives (-2,1), (2,0), (-2,-1), pointing toward local +X.
	/// </summary>
	public static void DrawTriangle (Vector3 center, float baseLength, float height, Quaternion rotation, Color color, bool wireframe) {

		Vector2 half = new Vector2(height * 0.5f, baseLength * 0.5f);

		Vector3 left = new Vector3(-half.x, half.y);
		Vector3 right = new Vector3(half.x, 0f);
		Vector3 bottom = new Vector3(-half.x, -half.y);

		Matrix4x4 mat = Matrix4x4.TRS(center, rotation, Vector3.one);
		left = mat.MultiplyPoint3x4(left);
		right = mat.MultiplyPoint3x4(right);
		bottom = mat.MultiplyPoint3x4(bottom);

		DrawTriangle(left, right, bottom, color, wireframe);
	}

	/// <summary>
	/// Walks the rim in equal angle steps and draws either a fan of triangles from the centre or
	/// the rim segments. Odd step counts are raised by one, so 5 becomes 6 with a 60° step. The
	/// last point, at 2π, meets the first and closes the ring.
	/// </summary>
	public static void DrawCircle (Vector3 center, float radius, int steps, Quaternion rotation, Color color, bool wireframe) {

		Matrix4x4 mat = Matrix4x4.TRS(center, rotation, Vector3.one);

		if (steps % 2 != 0) {
			++steps;
		}
		float angularStep = 2 * Mathf.PI / steps;
		float currentAngle = 0f;
		
		Vector3 p0 = new Vector3(radius * Mathf.Cos(currentAngle),
		                         radius * Mathf.Sin(currentAngle));
		
		Vector3 p1 = new Vector3();

		p0 = mat.MultiplyPoint3x4(p0);

		currentAngle += angularStep;
		
		for (int i = 0; i < steps; ++i) {

			p1.Set(radius * Mathf.Cos(currentAngle),
			       radius * Mathf.Sin(currentAngle),
			       0f);

			p1 = mat.MultiplyPoint3x4(p1);
				
			if (!wireframe) {
				// center equals the transformed local origin, so it serves as the hub of the fan.
				DrawTriangle(center, p0, p1, color, false);
			} else {
				DrawLine(p0, p1, color);
			}
			
			p0 = p1;
			
			currentAngle += angularStep;
		}
	}

	public static void DrawCircle (Vector3 center, float radius, int steps, Color color, bool wireframe) {
		DrawCircle(center, radius, steps, Quaternion.Euler(0f, 0f, 0f), color, wireframe);
	}

	public static void DrawCircle (Vector3 center, float radius, Quaternion rotation, Color color, bool wireframe) {
		DrawCircle(center, radius, 32, rotation, color, wireframe);
	}

	/// <summary>
	/// Draws an arc of angle degrees centred on the rotation's local +X axis, from -angle/2 to
	/// +angle/2. Only the distance from origin to target sets the radius; target's direction is not
	/// used. Example: angle 90 with steps 16 gives a 5.625° step starting at -45°.
	/// </summary>
	public static void DrawWedge (Vector3 origin, Vector3 target, float angle, Quaternion rotation, Color color, int steps = 16, bool wireframe = true) {
		
		Matrix4x4 mat = Matrix4x4.TRS(origin, rotation, Vector3.one);
		
		if (steps % 2 != 0) {
			++steps;
		}
		angle = angle * Mathf.Deg2Rad;
		float angularStep = angle / steps;
		float currentAngle = -(angle * 0.5f);
		
		float radius = (origin - target).magnitude;
		Vector3 p0 = new Vector3(radius * Mathf.Cos(currentAngle),
		                         radius * Mathf.Sin(currentAngle));

		Vector3 p1 = new Vector3();
		p0 = mat.MultiplyPoint3x4(p0);

		currentAngle += angularStep;
		// The first edge from origin is drawn even in filled mode; the closing edge at the end is
		// drawn only in wireframe.
		DrawLine(origin, p0, color);
		
		for (int i = 0; i < steps; ++i) {

			p1.x = radius * Mathf.Cos(currentAngle);
			p1.y = radius * Mathf.Sin(currentAngle);
			p1.z = 0f;
			p1 = mat.MultiplyPoint3x4(p1);

			currentAngle += angularStep;
			if (!wireframe) {
				DrawTriangle(origin, p0, p1, color, false);
			} else {
				DrawLine(p0, p1, color);
			}
			p0 = p1;
		}
		if (wireframe) {
			DrawLine(origin, p1, color);
		}
	}

	/// <summary>
	/// Builds a ring of steps + 1 points at z = -height/2, with the first and last points
	/// coinciding. Each pair of rim points is then joined to the front apex at +height/2 and to the
	/// back centre, giving the side and the base cap.
	/// </summary>
	[System.Obsolete ("This function is deprecated. Use Handles.ConeCup instead.")]
	public static void DrawCone (Vector3 center, float radius, float height, int steps, Quaternion rotation, Color color, bool wireframe) {

		Matrix4x4 mat = Matrix4x4.TRS(center, rotation, Vector3.one);

		Vector3 back = new Vector3(0f, 0f, -height * 0.5f);
		Vector3 front = new Vector3(0f, 0f, height * 0.5f);
		
		if (steps % 2 != 0) {
			++steps; // Make steps even.
		}
		
		float angularStep = 2 * Mathf.PI / steps;
		float currentAngle = 0f;
		
		List<Vector3> circlePoints = new List<Vector3>();
		
		Vector3 circlePoint = new Vector3(radius * Mathf.Cos(currentAngle),
		                                  radius * Mathf.Sin(currentAngle),
		                                  back.z);

		circlePoint = mat.MultiplyPoint3x4(circlePoint);
		circlePoints.Add(circlePoint);
		
		currentAngle += angularStep;
		
		for (int i = 0; i < steps; ++i) {
			
			Vector3 p = new Vector3(radius * Mathf.Cos(currentAngle),
			                        radius * Mathf.Sin(currentAngle),
			                        back.z);

			p = mat.MultiplyPoint3x4(p);

			circlePoints.Add(p);
			
			currentAngle += angularStep;
		}
		back = mat.MultiplyPoint3x4(back);
		front = mat.MultiplyPoint3x4(front);
		
		for (int i = 0; i < steps; ++i) {
			
			if (!wireframe) {				
				DrawTriangle(front, circlePoints[i], circlePoints[i + 1], color, false);
				DrawTriangle(back, circlePoints[i], circlePoints[i + 1], color, false);
			} else {
				DrawLine(circlePoints[i], circlePoints[i + 1], color);
				DrawLine(back, circlePoints[i], color);
				DrawLine(front, circlePoints[i], color);
				DrawLine(front, circlePoints[i + 1], color);
			}
		}
	}
}
