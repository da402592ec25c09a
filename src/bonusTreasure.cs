/*
 * Holds one round of a three-chest bonus: a table of gold rows per rank, a chosen row, and which
 * chest, if any, hides a hero. setTresure resets state, picks a row from t[goldRank], shuffles its
 * three values in place and may assign a hero slot. getGold then reads one chest and marks it
 * opened, and checkOpend reports that flag. Randomness comes from UnityEngine.Random, whose
 * integer Range excludes the upper bound.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
public class bonusTreasure
{
    public int getDungeon, goldRank, getHeroRate, random, inheroID;
    public List<int> getHeroList = new List<int>();

    struct tresureMatrix
    {
        public int[][] goldsRank;
    };
    /// <summary>
    /// Ten slots, but only ranks 0 to 3 get a goldsRank table in the constructor, so goldRank must
    /// stay in that range; each row holds one value per chest.
    /// </summary>
    tresureMatrix[] t = new tresureMatrix[10];

    public bool[] heroset = new bool[3];
    bool[] opened = new bool[3];

    public bonusTreasure()
    {

        t[0].goldsRank = new int[][]{
            new int[] { 5, 10, 8 },
            new int[]{ 5, 5, 10 },
            new int[]{ 5, 8, 10 },
            
            new int[]{ 8, 10, 12 },
            new int[]{ 9, 10, 15 },
            new int[]{ 5, 15, 8 },
            new int[]{ 5, 10, 3 },
            new int[]{ 5, 1, 10 },
            new int[]{ 5, 8, 10 },
            new int[]{ 8, 2, 12 },
            new int[]{ 9, 1, 15 },
            new int[]{ 5, 15, 20 },
            new int[]{ 2, 15, 20},

            new int[]{ 5, 10, 15},
            new int[]{ 5, 1, 10 },
            new int[]{ 5, 8, 4 },
            new int[]{ 8, 10, 3 },
            new int[]{ 9, 10, 1 },
            new int[]{ 5, 15, 12 },
            new int[]{ 1, 5, 25 }
       };

        t[1].goldsRank = new int[][]{
             new int[]{ 20,28,30 },
            new int[]{ 5,50,30 },
            new int[]{ 15,25,35 },
            new int[]{ 30,20,50 },
            new int[]{ 30,20,35 },
            new int[]{ 15,10,60 },
            new int[]{ 8,15,30 },
            new int[]{ 1,25,55 },
            new int[]{ 25,30,52 },
            new int[]{ 30,40,50 },

            new int[]{ 30,20,50 },
            new int[]{ 30,20,35 },
            new int[]{ 15,10,60 },
            new int[]{ 8,15,30 },
            new int[]{ 1,25,55 },
            new int[]{ 25,30,52 },
            new int[]{ 30,40,50 },

            new int[]{ 20,50,80 },
            new int[]{ 15,30,60 },
            new int[]{ 15,30,150 },
        };
        t[2].goldsRank = new int[][]{
            new int[]{ 50,20,85 },
            new int[]{ 10,25,60 },
            new int[]{ 30,50,100 },
            new int[]{ 25,55,75 },
            new int[]{ 50,20,35 },
            new int[]{ 50,20,85 },
            new int[]{ 10,25,60 },
            new int[]{ 50,20,35 },
            new int[]{ 50,20,85 },
            new int[]{ 10,25,60 },

            new int[]{ 50,20,35 },
            new int[]{ 50,20,85 },
            new int[]{ 10,25,60 },
            new int[]{ 30,50,100 },
            new int[]{ 25,55,75 },
            new int[]{ 50,20,35 },
            new int[]{ 50,20,85 },
            new int[]{ 10,25,60 },
            new int[]{ 30,50,100 },
            new int[]{ 25,55,75 },

            new int[]{ 50,20,35 },
            new int[]{ 1,10,200 },
        };

        t[3].goldsRank = new int[][]{
            new int[]{ 1,1,2 },
            new int[]{ 2,1,2 },
            new int[]{ 1,1,3},
            new int[]{ 3,1,2 },
            new int[]{ 1,1,1 },
            new int[]{ 1,1,1 },

        };

    }

    public void resetBonus()
    {
        getDungeon = 0;
        goldRank = 0;
        getHeroRate = 0;
        getHeroList.Clear();
        heroset[0] = heroset[1] = heroset[2] = false;
        opened[0] = opened[1] = opened[2] = false;
        // -99 marks that no hero has been drawn this round.
        inheroID = -99;

    }


    public void setTresure(int gold, int herorate, string herolist, int dungeon)
    {

        resetBonus();
        getDungeon = dungeon;

        goldRank = gold;
        getHeroRate = herorate;

        int max = t[goldRank].goldsRank.Length;
        // random is the chosen row index, kept for getGold.
        random = UnityEngine.Random.Range(0, max);

        // Ten swaps between random positions 0 to 2, which may coincide; the row stays a
        // permutation of its three values, and the reordering persists in the table for later
        // rounds.
        for (int i = 0; i < 10; i++)
        {
            int ran = UnityEngine.Random.Range(0, 3);
            int dest = UnityEngine.Random.Range(0, 3);
            int temp = t[goldRank].goldsRank[random][ran];
            t[goldRank].goldsRank[random][ran] = t[goldRank].goldsRank[random][dest];
            t[goldRank].goldsRank[random][dest] = temp;
        }

        if (herolist != String.Empty)
        {
            // Each comma-separated piece must parse as an int.
            string[] stringarray = herolist.Split(',');

            foreach (string r in stringarray)
            {
                getHeroList.Add(int.Parse(r));
            }
            inheroID = getHeroList[UnityEngine.Random.Range(0, getHeroList.Count)];
            // Range(0, 100) yields 0 to 99, so herorate 30 gives a 30% chance; at most one of the
            // three chests becomes a hero slot.
            if (UnityEngine.Random.Range(0, 100) < getHeroRate)
            {
                heroset[UnityEngine.Random.Range(0, 3)] = true;
            }
        }
    }


    public int getGold(int id)
    {
        // id must be 0, 1 or 2; the chest counts as opened even when it holds the hero.
        opened[id] = true;
        if (heroset[id] == true)
        {
            // Sentinel telling the caller this chest holds the hero instead of gold.
            return -999;
        }
        else
        {

            return t[goldRank].goldsRank[random][id];
        }
    }

    public bool checkOpend(int id)
    {
        return opened[id];
    }
}
