/*
 * Serialized holder of one sprite for each piping piece shape (pipe, triangle, angle, cross and
 * start/end), exposed through read-only properties.
 */
using UnityEngine;

public class PipingSprites : MonoBehaviour
{
    [SerializeField] private Sprite pipe;
    [SerializeField] private Sprite triangle;
    [SerializeField] private Sprite angle;
    [SerializeField] private Sprite cross;
    [SerializeField] private Sprite start_end;

    public Sprite Pipe { get { return this.pipe; } }
    public Sprite Triangle { get { return this.triangle; } }
    public Sprite Angle { get { return this.angle; } }
    public Sprite Cross { get { return this.cross; } }
    public Sprite Start_end { get { return this.start_end; } }
}
