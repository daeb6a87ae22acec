/*
 * Render queue numbers for board layers; Flat and Traditional share 1004.
 */
using UnityEngine;

public static class RenderQueueGame
{
    public const int Board = 1001, Mirror = 1002, Shadow = 1003, Flat = 1004, Traditional = 1004;
}
