/*
 * Player progress data in which only coin, level and exp are serialized. Level is exp/100, so 250
 * exp gives level 2, and GetNextExp(2) returns 300, or 0 for negative levels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class UserData
{
	public int coin;
	public int level;
	public int exp;

    [NonSerialized]
    public ParamArea paramArea;
    [NonSerialized]
    public ParamQuest paramQuest;

    [NonSerialized]
    public int addCoin = 123;
    [NonSerialized]
    public int addExp = 140;
    [NonSerialized]
    public List<int> rewards = new List<int>(){1,2,3,4};

    public int GetLevel(int exp){
        return exp / 100;
    }

    public int GetNextExp(int level){
        if (level < 0) {
            return 0;
        }

        return (level + 1) * 100;
    }
}
