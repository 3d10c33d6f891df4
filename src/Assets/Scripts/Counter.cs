using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// The player's coins: a reward is added to the money kept by GameSettings and counted up on the text.
public class Counter : MonoBehaviour
{
    [SerializeField]
    private Text money;
    [SerializeField]
    private float time = 1f;

    private void Start()
    {
        money.text = GameSettings.GetGameMoney().ToString();
    }

    public void Calculation(int reward)
    {
        int from = GameSettings.GetGameMoney();
        GameSettings.SetGameMoney(from + reward);
        DOVirtual.Float(from, from + reward, time, value => money.text = Mathf.RoundToInt(value).ToString());
    }
}
