using System;
using UnityEngine;

/// <summary>
/// Serializable reference to a scene; the cast to string gives what SceneManager.LoadScene takes.
/// </summary>
[Serializable]
public class UnityScene
{
    [SerializeField] private string path;

    public UnityScene(string path)
    {
        this.path = path;
    }

    public string Path
    {
        get { return path; }
    }

    public static explicit operator string(UnityScene scene)
    {
        return scene.path;
    }
}
