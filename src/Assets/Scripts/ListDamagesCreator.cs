/*
 * Holds three fixed damage layouts for the car's four wheels and picks one when constructed, from
 * the task number given by GameSettings. The indexer returns the damage for a given wheel, falling
 * back to the first layout if none was picked.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TireService_2
{
    public class ListDamagesCreator
    {        
        private Dictionary<CarSides, TypeDamage> damages;

        #region List of damages(variants tasks) for car
        /// <summary>
        /// Field initialisers run before the constructor body, so all three layouts already exist
        /// when assignDamage picks one.
        /// </summary>
        private Dictionary<CarSides, TypeDamage> damages_0 = new Dictionary<CarSides, TypeDamage>()
            {
                {CarSides.rightSide_frontWheel, TypeDamage.Broken},
                {CarSides.rightSide_backWheel, TypeDamage.Normal},
                {CarSides.leftSide_frontWheel, TypeDamage.BlowAway},
                {CarSides.leftSide_backWheel, TypeDamage.Normal}
            };

        private Dictionary<CarSides, TypeDamage> damages_1 = new Dictionary<CarSides, TypeDamage>()
            {
                {CarSides.rightSide_frontWheel, TypeDamage.Wheel_2_Bolts},
                {CarSides.rightSide_backWheel, TypeDamage.Normal},
                {CarSides.leftSide_frontWheel, TypeDamage.Pumped},
                {CarSides.leftSide_backWheel, TypeDamage.Normal}
            };

        private Dictionary<CarSides, TypeDamage> damages_2 = new Dictionary<CarSides, TypeDamage>()
            {
                {CarSides.rightSide_frontWheel, TypeDamage.Wheel_3_Bolts},
                {CarSides.rightSide_backWheel, TypeDamage.Normal},
                {CarSides.leftSide_frontWheel, TypeDamage.BlowAway},
                {CarSides.leftSide_backWheel, TypeDamage.Normal}
            };
        #endregion
        
        public ListDamagesCreator()
        {
            assignDamage();
        }
        
        public TypeDamage this[CarSides side]
        {
            get
            {
                // A task number other than 0, 1 or 2 leaves damages null, and the first read then
                // falls back to the first layout.
                if(damages == null)
                {
                    damages = damages_0;
                }
                // Indexing a side missing from the chosen layout throws KeyNotFoundException. Each
                // layout lists the same four sides shown above.
                return damages[side];
            }
        }

        private void assignDamage()
        {
            int task = GameSettings.GetNewTaskTireService();

            if (task == 0)
            {
                damages = damages_0;
            }
            if (task == 1)
            {
                damages = damages_1;
            }
            if (task == 2)
            {
                damages = damages_2;
            }
        }
    }
}
