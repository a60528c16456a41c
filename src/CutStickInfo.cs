/*
 * Holds one stick a bomb will cut, its cut point, and progress.
 */
using UnityEngine;

public class CutStickInfo
{
    public Vector3 explosionPosition;
    public Vector3 cutPosition;
    public bool justBreak;
    public bool isCut;
    public Stick stick;

}
