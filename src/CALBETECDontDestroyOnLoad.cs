/*
 * Keeps this object alive across scene loads if DontDestroyObjectOnLoad is still set when Awake
 * runs.
 */
using UnityEngine;

// 内容：それぞれのシーンに同じオブジェクトがあると邪魔
//       だから引き継いでしまおう！~
public class CALBETECDontDestroyOnLoad : MonoBehaviour
{
    // 自動で磨壊ばりこのものを消す機能を設定するかしないか
    public bool DontDestroyObjectOnLoad = true;

    void Awake()
    {
        // デストロイ禁止処理！
        if (DontDestroyObjectOnLoad)
        {
            Object.DontDestroyOnLoad(this.gameObject);
        }
    }
}
