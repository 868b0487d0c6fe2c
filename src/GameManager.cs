/*
 * Keeps the player's money under the PlayerPrefs key money: it is read in Awake, pushed to
 * UIController in Start and saved on every change. Buy spends through AddMoney. Other members show
 * the info text, show the lose screen with time stopped, or toggle the shop button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LANRIDOR
{
    /// <summary>
    /// Keeps the player's money in PlayerPrefs, shows messages and ends the game when it is lost.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        private static GameManager instance;

        public static GameManager Instance
        {
            get
            {
                // The first access searches the scene and caches the result; if none is found it
                // returns null and searches again next time.
                if (instance == null)
                {
                    instance = FindObjectOfType<GameManager>();
                }
                return instance;
            }
        }

        public Transform mapMarksContainer;
        public Text infoText;
        public GameObject loseScreen;
        public GameObject shopButton;

        public int money;

        void Awake()
        {
            money = PlayerPrefs.GetInt("money", 0);
        }

        void Start()
        {
            UIController.Instance.SetMoney(money);
        }

        public void AddMoney(int amount)
        {
            money += amount;
            PlayerPrefs.SetInt("money", money);
            UIController.Instance.SetMoney(money);
        }

        /// <summary>
        /// Spends the price if the money covers it; otherwise nothing is spent.
        /// </summary>
        public bool Buy(int price)
        {
            // A price equal to the money succeeds: 500 against 500 returns true and leaves 0.
            if (price > money)
                return false;

            AddMoney(-price);
            return true;
        }

        public void ShowInfo(string info)
        {
            infoText.text = info;
            infoText.gameObject.SetActive(true);
        }

        public void Lose()
        {
            loseScreen.SetActive(true);
            // A time scale of 0 stops scaled time along with the game.
            Time.timeScale = 0f;
        }

        public void ButtonShop(bool show)
        {
            shopButton.SetActive(show);
        }
    }
}
