/*
 * Maps a hit tag to a coin reward. A static table is filled once by the static constructor, and
 * any unlisted tag returns zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackCoin{
	
	public static int combo_coin_init = 2;
	public static int combo_coin_increase = 1;
    private static Dictionary<string,int> coins = new Dictionary<string,int>();
    
    static AttackCoin(){
        coins.Add("head",2);
        coins.Add("body",1);
        coins.Add("bodyAttack",1);
    }
    
    public static int getCoinsByTag(string tag){
        if(coins.ContainsKey(tag)){
            return coins[tag];
        }
        return 0;
    }
}
