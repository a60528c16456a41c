/*
 * Lists five node kinds; Normal is first, so it is the default value.
 */
using UnityEngine;

public enum NodeType{
    Normal,
    Static,
    Strong,
    Weak,
    Fire
}
