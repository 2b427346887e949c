/*
 * Plain data classes that describe one level: an id and name, a spawn point, a finish-line point,
 * and arrays of hooks, terrain, obstacles, killers and jumpers. Hooks are bare positioned points,
 * while the other four kinds share one shape, a position plus an array of elements that each carry
 * an id, a length and a rotation. Base64Str wraps a single string in content. Every member is a
 * public auto-property with a getter and setter, and the arrays stay null until assigned.
 */
using UnityEngine;

public class Base64Str
{
    public string content { get; set; }
}

public class SceneData
{
    public int Id { get; set; }
    public string Name { get; set; }

    public float SpawnX { get; set; }
    public float SpawnY { get; set; }

    public float FinishLineX { get; set; }
    public float FinishLineY { get; set; }

    public HookData[] Hooks { get; set; }
    public TerrainData[] Terrain { get; set; }
    public ObstacleData[] Obstacle { get; set; }
    public KillerData[] Killer { get; set; }
    public JumperData[] Jumper { get; set; }
}

public class HookData
{
    public int Id { get; set; }
    public float X { get; set; }
    public float Y { get; set; }
}

public class TerrainData
{
    public int Id { get; set; }
    public float X { get; set; }
    public float Y { get; set; }

    public ElementData[] Elements { get; set; }
}

public class ObstacleData
{
    public int Id { get; set; }
    public float X { get; set; }
    public float Y { get; set; }

    public ElementData[] Elements { get; set; }
}

public class KillerData
{
    public int Id { get; set; }
    public float X { get; set; }
    public float Y { get; set; }

    public ElementData[] Elements { get; set; }
}

public class JumperData
{
    public int Id { get; set; }
    public float X { get; set; }
    public float Y { get; set; }

    public ElementData[] Elements { get; set; }
}

public class ElementData
{
    public int Id { get; set; }
    public float Length { get; set; }
    public float Rotation { get; set; }
}
