using UnityEngine;

namespace MyTPS
{
    public enum AIStates
    {
        stay,   //стоим на месте / standing still
        walk, //идём к главному объекту / go to main object
        run, //бежим к объекту / run to the object
        fight, //стоим насторожи и убиваем / stand alert and kill
        shoot, //стреляем по объекту / shoot the object
        inCar, //угоняем машину / steal a car
        onFire, //горим
        walkAway,  //бежим прочь
        mission,    //мирный диалог
        taxi    //управляемый AI таксист / AI driver
    }

    public enum PlayerHeliStatus
    {
        InHeli, Idle, OutHeli, Dead
    }

    public enum PlayerBikeStatus
    {
        Idle, GettingOn, Sit, GettingOff, Dead
    }
    public enum PlayerCarStatus
    {
        /// <summary>
        /// Renumbering these members breaks their value match with AITaxi.
        /// </summary>
        Idle, OpenDoor, inCar, RollDoor, Sit, OutCar, CloseDoor, Dead
    }

    public enum PlayerTankStatus
    {
        inTank, Idle, OutTank, Dead
    }

    public enum VehicleStatus
    {
        EmptyOff,
        EmptyOn,
        AI,
        Player
    }

    public enum AITaxi
    {
        /// <summary>
        /// Idle through Dead carry the same numbers as the PlayerCarStatus members, so the two
        /// enums line up value for value. ToCar is -1 so that it sits before that shared range.
        /// </summary>
        ToCar=-1, Idle=0, OpenDoor=1, inCar=2, RollDoor=3, Sit=4, OutCar=5, CloseDoor=6, Dead=7
    }

    public enum VehicleType
    {
        None, //не ИИ машина / not a taxi
        Taxi, //AI будет работать как такси / AI will work as taxi
        Cargo   //посторонняя машина / other car
    }


    public enum WayMove
    { //возможные действия в решении о повороте / possible actions in decision on turning
        /// <summary>
        /// Numbering starts at 1, so default(WayMove) is 0, which matches no named action.
        /// </summary>
        Center=1, Right=2, Left=3
    }

    public enum TrafficMode
    {
        /// <summary>
        /// Wait and Stop follow as 2 and 3. A zero default is not a named mode.
        /// </summary>
        Go=1, Wait, Stop
    }

    public enum CharState
    {
        normal,onAir,car,ragdoll
    }
    
    /// <summary>
    /// A default instance has Gravity and Duration both zero.
    /// </summary>
    public struct GrenadeDescription
    {
        public float Gravity;
        public float Duration;
    }

    public enum WeaponType
    {
        melee, pistol, rifle, minigun, rocket, flame
    }

    public enum TireWeapon
    {
        pistol, ak47, sniper, vulkan
    }

    public enum AIAgressive
    {
        passive, puncher, shooter
    }

    public enum AICarStatus
    {
        /// <summary>
        /// AIManager steps Sit to OutCar to CloseDoor and Pulled to StandUp with ++.
        /// </summary>
        Sit, OutCar, CloseDoor, Pulled, StandUp, Dead, Idle
    }

    public enum AIBikeStatus
    {
        /// <summary>
        /// AIManager steps Sit to GettingOff and Pulled to StandUp with ++.
        /// </summary>
        Sit, GettingOff, Pulled, StandUp, Dead, Idle
    }

    public enum ZombieState
    {
        none, stay, walk, run, onFire
    }

    public enum Items
    {
        ammo, armor, health, money, weapon
    }

    public enum PoolObjs
    {
        zombies, meats
    }

    public enum RotateAxe
    {
        X, Y, Z
    }

}
