/*
 * Holds a map of xsize by ysize cells as flat arrays. initialize resizes walkable, pitfall, ice,
 * monserWalkable and monsterXY to xsize*ysize, keeping existing entries and zero-filling new ones.
 * The ushort sizes are promoted to int before multiplying. mapchip, events, rotate and rotateEv
 * are left unchanged by initialize.
 */
using UnityEngine;

public class mapData{
    public ushort xsize;
    public ushort ysize;
    public ushort[] mapchip=new ushort[0];
    public ushort[] events=new ushort[0];
    public byte[] rotate=new byte[0];
    public byte[] rotateEv=new byte[0];
    public bool[] walkable=new bool[0];
    public bool[] pitfall=new bool[0];
    public bool[] ice=new bool[0];
    public bool[] monserWalkable=new bool[0];
    public int[] monsterXY=new int[0];

    public void initialize () {
        System.Array.Resize<bool>(ref walkable, xsize*ysize);
        System.Array.Resize<bool>(ref pitfall, xsize*ysize);
        System.Array.Resize<bool>(ref ice, xsize*ysize);
        System.Array.Resize<bool>(ref monserWalkable, xsize*ysize);
        System.Array.Resize<int>(ref monsterXY, xsize*ysize);
    }
}
