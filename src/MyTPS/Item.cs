using UnityEngine;

namespace MyTPS
{
    /// <summary>
    /// A pickup that applies its effect when any collider under the root tagged GG enters it, then
    /// plays its clip and destroys itself.
    /// </summary>
    public class Item : MonoBehaviour
    {   //Скрипт подбираемого предмета
        public Items item;
        public Weapon weapon;
        public int valueEffect;
        public AudioClip clip;
        public bool destroy;

        private float t;
        private StatesManager sm;
        private bool taken;

        private void OnTriggerEnter(Collider other)
        {
            // taken keeps a second collider of the player, in the same step, from taking it again
            // before Destroy has run.
            if (!taken && other.transform.root.CompareTag("GG"))
            {   //При взаимодействии с игроком применяем эффект предмета
                switch (item)
                {
                    case Items.weapon:
                    case Items.ammo:    //Боеприпас
                        PlayerManager.inst.TakeWeapon(weapon);
                        break;
                    case Items.armor:   //Броня
                        // Armor and health need a StatesManager on the player root.
                        sm = other.transform.root.GetComponent<StatesManager>();
                        if (sm.curArmor < sm.maxArmor)
                        {
                            sm.TakeArmor(valueEffect);
                        }
                        else
                        {
                            // The early return keeps the item in the world when the stat is
                            // already full, and no sound plays.
                            return;
                        }
                        break;
                    case Items.health:  //Аптечка
                        sm = other.transform.root.GetComponent<StatesManager>();
                        if (sm.curHealth < sm.maxHealth)
                        {
                            sm.TakeHeal(valueEffect);
                        }
                        else
                        {
                            return;
                        }
                        break;
                    case Items.money:   //Деньги
                        // The integer Random.Range excludes the upper bound. For example,
                        // valueEffect 20 gives 15 to 24.
                        int score = Random.Range(valueEffect - 5, valueEffect + 5);    //Количество баксов, слегка варируется
                        PlayerManager.inst.TakeMoney(score, true);
                        break;
                }
                // clip must be set, because InstSource reads clip.length.
                AudioManager.inst.InstSource(clip, transform.position);
                taken = true;
                Destroy(gameObject);
            }
        }

        private void Update()
        {   //таймер, по истечении минуты предмет удаляется
            if (destroy)
            {
                // Items with destroy set are removed after 60 s of scaled time.
                if (t > 60)
                {
                    Destroy(gameObject);
                }
                t += Time.deltaTime;
            }
        }
        public void NeedDestroy()
        {   //Удаляем выпавший предмет, чтобы он не оставался на сцене
            // Only health and money drops are removed here; ammo and armor stay.
            if (item == Items.health || item == Items.money)
            {
                Destroy(gameObject);
            }
        }
    }
}
