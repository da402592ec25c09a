using UnityEngine;

/// <summary>
/// Weighted tile table: rand holds each chip's weight out of 10000.
/// </summary>
public class mapTable{

	public int id;
	
	public int[] chip=new int[0];
	public int[] rand=new int[0];
	public bool[] walkable=new bool[0];
	public bool[] pitfall=new bool[0];
	
	/// <summary>
	/// pitfall is not grown here, so getChip reading pitfall for an inserted entry needs pitfall
	/// sized separately.
	/// </summary>
	public void insert(int inchip,int inrand,bool inwalkable){
        int size=chip.Length;
        System.Array.Resize<int>(ref chip, size+1);
        System.Array.Resize<int>(ref rand, size+1);
        System.Array.Resize<bool>(ref walkable, size+1);

        chip[size]=inchip;
        rand[size]=inrand;
        walkable[size]=inwalkable;

    }
    public Vector3 getChip(){
        // Draws 0..9999; the first entry whose running weight total exceeds the draw wins, and
        // entry 0 is used when no total exceeds it.
        int tempRand=Random.Range(0,10000);

        int ran=0;

        int max=0;
        for(int count=0;count<rand.Length;count++){
            ran+=rand[count];
            
            if(tempRand< ran){
                max=count;
                break;
            }
        }
        int walk = (walkable[max]?1:0);
        int pit = (pitfall[max]?1:0);
        // Packs chip id, walkable as 1/0 and pitfall as 1/0 into x, y and z.
        return new Vector3(chip[max],walk,pit);
    }
}
