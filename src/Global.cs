/*
 * Keeps one static flag that any script can read or set.
 */
using UnityEngine;

/*
 一个全局数据管理，专门用来记录一些当前场景用到的数据.
*/
public class Global {

    public static bool videoShowed = false;

}
