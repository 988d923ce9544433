// Stand-in for the 2D sprite library the game draws with (not the library; nodes, sprites, meshes and an atlas list).
using System.Collections.Generic;
using UnityEngine;

public static class Futile
{
    public static FAtlasManager atlasManager = new FAtlasManager();
}

public class FAtlasElement
{
    public string name;

    public FAtlasElement(string name)
    {
        this.name = name;
    }
}

// DoesContainElementWithName answers from the names loaded with AddElement (custom atlases); GetElementWithName
// also answers any other name, as the game ships every standard sprite.
public class FAtlasManager
{
    private Dictionary<string, FAtlasElement> elements = new Dictionary<string, FAtlasElement>();

    public FAtlasElement AddElement(string name)
    {
        if (!elements.TryGetValue(name, out FAtlasElement element))
        {
            element = new FAtlasElement(name);
            elements[name] = element;
        }
        return element;
    }

    public bool DoesContainElementWithName(string name)
    {
        return elements.ContainsKey(name);
    }

    public FAtlasElement GetElementWithName(string name)
    {
        // Futile itself throws for a name that no loaded atlas holds. Here an unknown name yields
        // a new element, and that element is not stored.
        return elements.TryGetValue(name, out FAtlasElement element) ? element : new FAtlasElement(name);
    }
}

public class FNode
{
    public float x, y, rotation, scaleX = 1f, scaleY = 1f, alpha = 1f;
    public bool isVisible = true;
    public FContainer container;

    public float scale
    {
        get { return scaleX; }
        set { scaleX = value; scaleY = value; }
    }

    public void RemoveFromContainer()
    {
        if (container != null)
        {
            container.RemoveChild(this);
        }
    }
}

public class FContainer : FNode
{
    public List<FNode> children = new List<FNode>();

    public void AddChild(FNode node)
    {
        node.RemoveFromContainer();
        children.Add(node);
        node.container = this;
    }

    public void RemoveChild(FNode node)
    {
        children.Remove(node);
        node.container = null;
    }
}

public class FLabel : FNode
{
    public string text;
}

public class FFacetElementNode : FNode
{
    public FAtlasElement element;
    public Color color = new Color(1f, 1f, 1f);
}

public class FSprite : FFacetElementNode
{
    public float anchorY = 0.5f;

    public FSprite(string elementName, bool quadType)
    {
        element = Futile.atlasManager.GetElementWithName(elementName);
    }
}

// Vertex count follows the highest index the triangles use; colours per vertex only when customColor.
public class TriangleMesh : FSprite
{
    public struct Triangle
    {
        public int a, b, c;

        public Triangle(int a, int b, int c)
        {
            this.a = a;
            this.b = b;
            this.c = c;
        }
    }

    public Vector2[] vertices;
    public Color[] verticeColors;

    public TriangleMesh(string elementName, Triangle[] triangles, bool customColor, bool atlasedImage) : base(elementName, true)
    {
        int count = 0;
        foreach (Triangle t in triangles)
        {
            count = System.Math.Max(count, System.Math.Max(t.a, System.Math.Max(t.b, t.c)) + 1);
        }
        vertices = new Vector2[count];
        if (customColor)
        {
            verticeColors = new Color[count];
        }
    }

    public void MoveVertice(int index, Vector2 pos)
    {
        vertices[index] = pos;
    }
}
