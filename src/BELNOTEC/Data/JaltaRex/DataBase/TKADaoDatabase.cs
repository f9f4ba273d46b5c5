using System;
using Borland.Vcl.Classes;
using BELNOTEC.Data.Dao360;
using BELNOTEC.Data.JaltaRex.KAOle;

namespace BELNOTEC.Data.JaltaRex.DataBase
{
    /// <summary>
    /// A database component: opens the DAO database file named by Database and hands it to its tables.
    /// </summary>
    public class TKADaoDatabase : System.ComponentModel.Component
    {
        internal string FDatabase = "";
        internal int FEngineType = 2;
        internal bool FStreamedConnected;
        internal DBEngine FDBEngine;
        internal BELNOTEC.Data.Dao360.Database FCoreDatabase;
        internal TKAOle FComWrapper;

        public TKADaoDatabase(System.ComponentModel.Component AOwner)
        {
            TComponentHelper.Create(this, AOwner);
            FDBEngine = new DBEngine();
            // The wrapper drives DAO's collections late-bound; the component owns it.
            FComWrapper = new TKAOle(this);
        }

        /// <summary>The database file's path; changing it closes the database.</summary>
        public string Database
        {
            get { return FDatabase; }
            set { if (FCoreDatabase != null) Connected = false; FDatabase = value; }
        }

        /// <summary>The DAO engine type, 2 (Jet) unless set.</summary>
        public int EngineType
        {
            get { return FEngineType; }
            set { FEngineType = value; }
        }

        public bool Connected
        {
            get { return FCoreDatabase != null; }
            set
            {
                if ((TComponentHelper.get_ComponentState(this) & TComponentState.csLoading) != 0) FStreamedConnected = value;
                else if (value && FCoreDatabase == null) FCoreDatabase = FDBEngine.OpenDatabase(FDatabase, false, false, "");
                else if (!value && FCoreDatabase != null) { FCoreDatabase.Close(); FCoreDatabase = null; }
            }
        }

        public BELNOTEC.Data.Dao360.Database CoreDatabase { get { return FCoreDatabase; } }

        public DBEngine CoreDBEngine { get { return FDBEngine; } }

        public TKAOle ComWrapper { get { return FComWrapper; } }

        /// <summary>Lets the engine finish its pending work.</summary>
        public void Idle()
        {
            FDBEngine.Idle(null);
        }

        protected virtual void Loaded()
        {
            TComponentHelper.Loaded(this);
            if (FStreamedConnected) Connected = true;
        }
    }
}
