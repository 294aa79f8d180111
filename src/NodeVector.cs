/*
 * An integer 2D grid coordinate used by placement, chunks and path search, where one cell spans
 * gridSize world units on x and z. It provides arithmetic operators, distance, and conversion to
 * and from world space. The comparison operators and the collideWith overloads treat two vectors
 * as the corners of an axis-aligned box.
 */
using UnityEngine;

[System.Serializable]
public struct NodeVector
{
    public NodeVector(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
    /// <summary>
    /// World units per grid cell; ToVector3, ToGrid, range fields and GameData.getChunk all scale
    /// by it.
    /// </summary>
    public const int gridSize = 4;

    public int x;
    public int y;

    public override bool Equals(object obj)
    {
        NodeVector node = (NodeVector) obj;
        return (node.x == x && node.y == y);
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override string ToString()
    {
        return $"{base.ToString()}({x},{y})";
    }

    public static NodeVector operator +(NodeVector a, NodeVector b)
    {
        return new NodeVector(a.x + b.x, a.y + b.y);
    }
    /// <summary>
    /// Adds the integer to both components.
    /// </summary>
    public static NodeVector operator +(NodeVector a, int b)
    {
        return new NodeVector(a.x + b, a.y + b);
    }

    public static NodeVector operator -(NodeVector a)
    {
        return new NodeVector(-a.x, -a.y);
    }

    public static NodeVector operator -(NodeVector a, NodeVector b)
    {
        return new NodeVector(a.x - b.x, a.y - b.y);
    }
    public static NodeVector operator -(NodeVector a, int b)
    {
        return new NodeVector(a.x - b, a.y - b);
    }

    public static NodeVector operator *(int d, NodeVector a)
    {
        return new NodeVector(d * a.x, d * a.y);
    }
    public static NodeVector operator *(NodeVector a, int d)
    {
        return new NodeVector(d * a.x, d * a.y);
    }
    public static NodeVector operator *(NodeVector a, NodeVector b)
    {
        return new NodeVector(a.x * b.x, a.y * b.y);
    }
    /// <summary>
    /// Returns the component-wise product, as the * operator does.
    /// </summary>
    public static NodeVector power(NodeVector a, NodeVector b)
    {
        return a * b;
    }

    public static NodeVector operator /(NodeVector a, int d)
    {
        return new NodeVector(a.x / d, a.y / d);
    }
    /// <summary>
    /// Integer division per component: it truncates, and a zero component throws.
    /// </summary>
    public static NodeVector operator /(NodeVector a, NodeVector b)
    {
        return new NodeVector(a.x / b.x, a.y / b.y);
    }

    public static bool operator ==(NodeVector a, NodeVector b)
    {
        return (a.x == b.x && a.y == b.y);
    }
    public static bool operator !=(NodeVector a, NodeVector b)
    {
        return (a.x != b.x || a.y != b.y);
    }

    /// <summary>
    /// Both components must pass the test, so the order is partial: (1,5) and (2,3) are neither
    /// &lt; nor &gt; each other.
    /// </summary>
    public static bool operator <(NodeVector a, NodeVector b)
    {
        return (a.x < b.x && a.y < b.y);
    }
    public static bool operator >(NodeVector a, NodeVector b)
    {
        return (a.x > b.x && a.y > b.y);
    }

    public static bool operator <=(NodeVector a, NodeVector b)
    {
        return (a.x <= b.x && a.y <= b.y);
    }
    public static bool operator >=(NodeVector a, NodeVector b)
    {
        return (a.x >= b.x && a.y >= b.y);
    }

    /// <summary>
    /// Euclidean distance: (0,0) to (3,4) gives differences 3 and 4, squares 9 and 16, and a root
    /// of 5.
    /// </summary>
    public static float Distance(NodeVector a, NodeVector b)
    {
        NodeVector dif = new NodeVector();
        dif.x = (a.x > b.x) ? a.x - b.x : b.x - a.x;
        dif.y = (a.y > b.y) ? a.y - b.y : b.y - a.y;
        dif *= dif;
        return Mathf.Sqrt(dif.x + dif.y);
    }
    /// <summary>
    /// Divides by gridSize and rounds to the nearest cell, so x = 9 becomes 2.25 and then 2; y of
    /// the result holds world z.
    /// </summary>
    public static NodeVector ToGrid(float x, float z)
    {
        return new NodeVector(Mathf.RoundToInt(x / gridSize), Mathf.RoundToInt(z / gridSize));
    }
    public static NodeVector ToGrid(Vector3 pos)
    {
        return new NodeVector(Mathf.RoundToInt(pos.x / gridSize), Mathf.RoundToInt(pos.z / gridSize));
    }
    public Vector3 ToVector3()
    {
        // Maps the cell to height 0, so (2,3) becomes (8,0,12).
        return new Vector3(x * gridSize, 0, y * gridSize);
    }

    /// <summary>
    /// True when pos lies inside the box from a to b, edges included.
    /// </summary>
    public static bool collideWith(NodeVector pos, NodeVector a, NodeVector b)
    {
        return (pos >= a && pos <= b);
    }
    /// <summary>
    /// Overlap test of two boxes from min to max corner, edges included.
    /// </summary>
    public static bool collideWith(NodeVector a, NodeVector b, NodeVector a2, NodeVector b2)
    {
        return (a <= b2 && a2 <= b);
    }

    /// <summary>
    /// Each collider is reduced to its rounded grid footprint on x and z, and height is ignored. A
    /// missing collider counts as no overlap.
    /// </summary>
    public static bool collideWith(BoxCollider a, BoxCollider b)
    {
        if (!a || !b)
            return false;
        return collideWith(ToGrid(a.bounds.min.x, a.bounds.min.z), ToGrid(a.bounds.max.x, a.bounds.max.z), ToGrid(b.bounds.min.x, b.bounds.min.z), ToGrid(b.bounds.max.x, b.bounds.max.z));
    }

    public static bool collideWith(NodeVector a, BoxCollider b)
    {
        if (!b)
            return false;
        return collideWith(a, ToGrid(b.bounds.min.x, b.bounds.min.z), ToGrid(b.bounds.max.x, b.bounds.max.z));
    }
}
