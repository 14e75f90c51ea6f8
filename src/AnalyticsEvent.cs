/*
 * Holds fixed string values for weapons, their ammo, pickups, clothes, mission start, end and
 * death markers, taxi and cargo jobs, money rewards, death causes, reactions, buttons and
 * character deaths. The class is abstract and has only constants, so it cannot be instantiated
 * itself and its values are read as AnalyticsEvent.NAME. Being const, each value is copied into
 * the code that uses it at compile time, so a changed value takes effect only where that code is
 * rebuilt.
 */
using UnityEngine;

public abstract class AnalyticsEvent
{
    #region PARAMETER VALUE CONSTANTS

        /// <summary>
        /// Weapon values are the lowercase weapon name; the ammo group below reuses each of these
        /// strings with an "_ammo" suffix, so renaming one side breaks that pairing.
        /// </summary>
        public const string PISTOL                          = "pistol";
        public const string REVOLVER                        = "revolver";
        public const string UZI                             = "uzi";
        public const string SCORP                           = "scorp";
        public const string APC9                            = "apc9";
        public const string SHOTGUN                         = "shotgun";
        public const string AK47                            = "ak47";
        public const string M16                             = "m16";
        public const string SNIPER                          = "sniper";
        public const string GRANEDE                         = "granede";
        public const string FLAME                           = "flame";
        public const string MINIGUN                         = "minigun";
        public const string RPG                             = "rpg";

        /// <summary>
        /// Thirteen ammo values, one for each of the thirteen weapon values above and in the same
        /// order.
        /// </summary>
        public const string PISTOL_AMMO                     = "pistol_ammo";
        public const string REVOLVER_AMMO                   = "revolver_ammo";
        public const string UZI_AMMO                        = "uzi_ammo";
        public const string SCORP_AMMO                      = "scorp_ammo";
        public const string APC9_AMMO                       = "apc9_ammo";
        public const string SHOTGUN_AMMO                    = "shotgun_ammo";
        public const string AK47_AMMO                       = "ak47_ammo";
        public const string M16_AMMO                        = "m16_ammo";
        public const string SNIPER_AMMO                     = "sniper_ammo";
        public const string GRANEDE_AMMO                    = "granede_ammo";
        public const string FLAME_AMMO                      = "flame_ammo";
        public const string MINIGUN_AMMO                    = "minigun_ammo";
        public const string RPG_AMMO                        = "rpg_ammo";

        /// <summary>
        /// Pickup values use the same lowercase, underscore-joined form as the weapon groups but
        /// have no paired constants.
        /// </summary>
        public const string HEAL                            = "heal";
        public const string ARMOR                           = "armor";
        public const string HEALTH_UP                       = "health_up";
        public const string STAMINA_UP                      = "stamina_up";

        /// <summary>
        /// Two clothing values, told apart only by number.
        /// </summary>
        public const string CLOTHES_1                       = "clothes_1";
        public const string CLOTHES_2                       = "clothes_2";

        /// <summary>
        /// Mission markers come in pairs of the form mis_&lt;Mission&gt;_start and
        /// mis_&lt;Mission&gt;_end; unlike the item values they keep the mission name's mixed case,
        /// and C# string equality is case-sensitive, so any match must use that exact casing.
        /// </summary>
        public const string MIS_CarPoints_START             = "mis_CarPoints_start";
        public const string MIS_CarPoints_END               = "mis_CarPoints_end";
        public const string MIS_CarTheftOnPoint_START       = "mis_CarTheftOnPoint_start";
        public const string MIS_CarTheftOnPoint_END        = "mis_CarTheftOnPoint_end";
        public const string MIS_CarTheftUnderway_START      = "mis_CarTheftUnderway_start";
        public const string MIS_CarTheftUnderway_END       = "mis_CarTheftUnderway_end";
        public const string MIS_ShootingRange_START         = "mis_ShootingRange_start";
        public const string MIS_ShootingRange_END          = "mis_ShootingRange_end";
        public const string MIS_KillingBandits_START        = "mis_KillingBandits_start";
        public const string MIS_KillingBandits_END         = "mis_KillingBandits_end";
        public const string MIS_RPG_START                   = "mis_RPG_start";
        public const string MIS_RPG_END                    = "mis_RPG_end";
        public const string MIS_Sniper_START                = "mis_Sniper_start";
        public const string MIS_Sniper_END                 = "mis_Sniper_end";
        public const string MIS_HeliPoints_START            = "mis_HeliPoints_start";
        public const string MIS_HeliPoints_END             = "mis_HeliPoints_end";
        public const string MIS_Trailer_START               = "mis_Trailer_start";
        public const string MIS_Trailer_END                = "mis_Trailer_end";
        public const string MIS_Carmageddon_START           = "mis_Carmageddon_start";
        public const string MIS_Carmageddon_END            = "mis_Carmageddon_end";
        public const string MIS_BattleHelic_START           = "mis_BattleHelic_start";
        public const string MIS_BattleHelic_END            = "mis_BattleHelic_end";
        /// <summary>
        /// Taxi and cargo jobs end with "_complete" rather than "_end", so a suffix check for
        /// "_end" does not catch them.
        /// </summary>
        public const string TAXI_START                      = "taxi_start";
        public const string TAXI_COMPLETE                   = "taxi_complete";
        public const string CARGO_START                     = "cargo_start";
        public const string CARGO_COMPLETE                  = "cargo_complete";

        /// <summary>
        /// Money values, followed by death markers in the same mis_&lt;Mission&gt;_death form as
        /// the start and end markers.
        /// </summary>
        public const string FREE_MONEY_GAME                 = "free_money_game"; 
        public const string FREE_MONEY_MENU                 = "free_money_menu";
        public const string DOUBLE_MONEY                    = "double_money";
        public const string MIS_CarPoints_DEATH             = "mis_CarPoints_death";
        public const string MIS_CarTheftOnPoint_DEATH       = "mis_CarTheftOnPoint_death";
        public const string MIS_CarTheftUnderway_DEATH      = "mis_CarTheftUnderway_death";
        public const string MIS_ShootingRange_DEATH         = "mis_ShootingRange_death";
        public const string MIS_KillingBandits_DEATH        = "mis_KillingBandits_death";
        public const string MIS_RPG_DEATH                   = "mis_RPG_death";
        public const string MIS_Sniper_DEATH                = "mis_Sniper_death";
        public const string MIS_HeliPoints_DEATH            = "mis_HeliPoints_death";
        public const string MIS_Trailer_DEATH               = "mis_Trailer_death";
        public const string MIS_Carmageddon_DEATH           = "mis_Carmageddon_death";
        public const string DEATH_FROM_WATER                = "death_from_water";
        public const string DEATH_IN_CAR                    = "death_in_car";
        public const string DEATH_IN_HELICOPTER             = "death_in_helicopter";
        public const string DEATH_WITHOUT_MIS               = "death_without_mis";
        public const string DEATH_FROM_POLICE               = "death_from_police";
        public const string DEATH_FROM_PEOPLE               = "death_from_people";
        public const string DEATH_FROM_EXPLOSION            = "death_from_explosion";

        /// <summary>
        /// The tire_ values reuse weapon strings as suffixes, for five of the thirteen weapons.
        /// </summary>
        public const string TIRE_PISTOL                     = "tire_pistol";
        public const string TIRE_AK47                       = "tire_ak47";
        public const string TIRE_SNIPER                     = "tire_sniper";
        public const string TIRE_MINIGUN                    = "tire_minigun";
        public const string TIRE_RPG                        = "tire_rpg";
        /// <summary>
        /// The reaction and button strings carry no weapon or mission part.
        /// </summary>
        public const string FIST_REACTION                   = "fist_reaction";
        public const string WEAPON_REACTION                 = "weapon_reaction"; 
        public const string WEAPON_BUTTON                   = "weapon_button";
        public const string MAP_BUTTON                      = "map_button";


        /// <summary>
        /// Here the noun comes first, as in people_death, while the cause markers above put it
        /// last, as in death_from_people, so the two sets never share a string.
        /// </summary>
        public const string PEOPLE_DEATH                    = "people_death";
        public const string POLICE_DEATH                    = "police_death";
        public const string BANDITS_DEATH                   = "bandits_death";
    #endregion 

}
