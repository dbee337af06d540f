/*
 * Holds one enemy record; it shares id, name, hp and coin with EnemyMaster but has no type,
 * file_name or control_id. In their place it has combat and drop values: chara_id, attribute,
 * evolution, attack, start_turn, attack_cycle, drop_id and drop_probability, all stored as given
 * with no range checks.
 */
namespace MasterData
{
    public class MasterEnemy
    {
		public int id
        {
            get;
            set;
        }
        public string name
        {
            get;
            set;
        }
        public int hp
        {
            get;
            set;
        }
        public int coin
        {
            get;
            set;
        }
        public int chara_id
        {
            get;
            set;
        }
        public int attribute
        {
            get;
            set;
        }
        public int evolution
        {
            get;
            set;
        }
        public int attack
        {
            get;
            set;
        }
        public int start_turn
        {
            get;
            set;
        }
        public int attack_cycle
        {
            get;
            set;
        }
        public int drop_id
        {
            get;
            set;
        }
        public int drop_probability
        {
            get;
            set;
        }
        
        /// <summary>
        /// Empty body; unlike EnemyMaster.Dump it logs nothing.
        /// </summary>
        public void Dump()
        {
        }
    }
}
