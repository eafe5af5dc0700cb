/*
 * Serializable article data holding a single flag, isDown, with no logic.
 */
using BRADEVIO;
using UnityEngine;

[System.Serializable]
public class CurtainData : ArticleData
{
    public bool isDown;
}
