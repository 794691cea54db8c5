/*
 * 2D geometry helpers: plain point holders for lines and triangles, barycentric weights built from
 * Heron areas with winding signs, and two inside tests. isPointInTriangle fills a caller-supplied
 * BarycentricUVW through uvwFromPoint, pointInPolygon counts edge crossings with the even-odd
 * rule, and test logs both for one triangle.
 */
using System;

/// <summary>
/// Two segment endpoints, set coordinate by coordinate by BarRenderer.
/// </summary>
public class Line {
    public UnityEngine.Vector2 a;
    public UnityEngine.Vector2 b;
    
    public Line() {
        
    }
}

public class Triangle {
    public UnityEngine.Vector2 a;
    public UnityEngine.Vector2 b;
    public UnityEngine.Vector2 c;

    public Triangle()
    {

    }
}

public class BarycentricUVW
{
    public float u;
    public float v;
    public float w;

    public BarycentricUVW()
    {

    }
}

public static class Barycentric
{
    /// <summary>
    /// Heron's formula from three side lengths: sides 3, 4 and 5 give s of 6 and area 6.
    /// </summary>
    public static float triarea(float a, float b, float c)
    {
        float s = (a + b + c) / 2.0f;
        return (float)Math.Sqrt(s * (s - a) * (s - b) * (s - c));
    }

    public static float dist(float x0, float y0, float x1, float y1)
    {
        float dx = x1 - x0;
        float dy = y1 - y0;
        return (float)Math.Sqrt(dx * dx + dy * dy);
    }

    /// <summary>
    /// Results go into the passed uvw: u weights the first vertex, v the second and w the third.
    /// </summary>
    public static void uvwFromPoint(float x0, float y0, float x1, float y1, float x2, float y2, float vx, float vy, BarycentricUVW uvw)
    {
        float triA = dist(x0, y0, x1, y1);
        float triB = dist(x1, y1, x2, y2);
        float triC = dist(x2, y2, x0, y0);

        float area = triarea(triA, triB, triC);

        float distA = dist(x0, y0, vx, vy);
        float distB = dist(x1, y1, vx, vy); 
        float distC = dist(x2, y2, vx, vy);

        // Each weight is the area of the sub-triangle opposite a vertex over the total, negative
        // when the point lies beyond the edge opposite that vertex (its winding differs from the
        // triangle's). A zero-area triangle divides by zero.
        float triangleWinding = winding(x0, y0, x1, y1, x2, y2);
        uvw.u = triangleWinding * winding(vx, vy, x1, y1, x2, y2) * triarea(triB, distB, distC) / area;
        uvw.v = triangleWinding * winding(vx, vy, x2, y2, x0, y0) * triarea(triC, distA, distC) / area;
        uvw.w = triangleWinding * winding(vx, vy, x0, y0, x1, y1) * triarea(triA, distA, distB) / area;
    }

    /// <summary>
    /// 1 when the three points turn counter-clockwise, -1 when clockwise, 0 when in line.
    /// </summary>
    static float winding(float ax, float ay, float bx, float by, float cx, float cy)
    {
        return Math.Sign((bx - ax) * (cy - ay) - (by - ay) * (cx - ax));
    }

    /// <summary>
    /// A point counts as inside only when every weight lies in [0, 1); a point exactly on a vertex
    /// has weight 1 there and is rejected. The weights stay in uvw for the caller either way.
    /// </summary>
    public static bool isPointInTriangle(float x0, float y0, float x1, float y1, float x2, float y2, float vx, float vy, BarycentricUVW uvw)
    {
        uvwFromPoint(x0, y0, x1, y1, x2, y2, vx, vy, uvw);
        if ( uvw.u < 0.0f || uvw.u >= 1f || uvw.v < 0f || uvw.v >= 1f || uvw.w < 0f || uvw.w >= 1f)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Even-odd test counting polygon edges crossed by a ray from the point towards negative x. For
    /// the test triangle and point (20, 50), only the edge at x 10 crosses, so the result is true.
    /// </summary>
    public static bool pointInPolygon(int polySides, float[] polyX, float[] polyY, float x, float y) {
	// j starts at the last vertex so the first pass checks the closing edge.
	int i, j = (polySides - 1);
    bool oddNodes = false;
  
	for (i = 0; i < polySides; i++)
	{
        // The half-open y test skips horizontal edges, so the division never sees equal y values,
        // and a vertex lying on the ray is counted once.
        if (((polyY[i] < y && polyY[j] >= y) || (polyY[j] < y && polyY[i] >= y)) && (polyX[i] + (y - polyY[i]) / (polyY[j] - polyY[i]) * (polyX[j] - polyX[i]) < x))
		{
            oddNodes = !oddNodes;
        }
	    j = i;
    }
  
	return oddNodes;
    }

    /// <summary>
    /// Runs both tests on the triangle (10,10), (10,90), (90,80) for the given point and logs the
    /// results.
    /// </summary>
    public static void test(float vx, float vy)
    {
        BarycentricUVW uvw = new BarycentricUVW();
        bool res = isPointInTriangle(10, 10, 10, 90, 90, 80, vx, vy, uvw);
        UnityEngine.Debug.Log("isPointInTriangle UVW: " + uvw.u + ":" + uvw.v + ":" + uvw.w + ":" + res);


        float[] polyX = new float[3];
        float[] polyY = new float[3];

        polyX[0] = 10;
        polyX[1] = 10;
        polyX[2] = 90;

        polyY[0] = 10;
        polyY[1] = 90;
        polyY[2] = 80;

        res = pointInPolygon(3, polyX, polyY, vx, vy);

        UnityEngine.Debug.Log(" pointInPolygon: " + res);


    }
}
