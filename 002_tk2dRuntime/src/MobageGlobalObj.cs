/*
 * Keeps one object alive across scene loads to receive Mobage callbacks; most handlers are empty
 * and the bank-debit ones only log. Awake keeps the first instance and destroys any later copy, so
 * a single object survives. A completed bank-debit dialog leads to opening that transaction by its
 * id, and the outcome is logged by onBankDebitComplete or onBankDebitError.
 */
using UnityEngine;

/*
 * 全画面共通UI
 * あらゆるシーン・プレハブに存在するように
 */
public class MobageGlobalObj : MonoBehaviour {
    static MobageGlobalObj s_Instance = null;

    public void onGetCurrentUserComplete( MobageUser user )
    {
    }

    public void onGetCurrentUserError( MobageError error )
    {
    }



    public void BalanceDialogCompOnDismiss(string str)
    {
    }
	public void onAuthorizeError( MobageError error )
    {
        print ("SampleApp; at C# AuthOnError :: " + error.description);
    }
    
    public void onBankDebitDialogComplete( MobageTransaction transaction )
    {
        print ("SampleApp; at C# BankDbtDlgOnSuccess :: " + transaction.id);
    
        // This second step opens the transaction; its result comes back to the two handlers below.
        MobageBankDebit.openTransaction(transaction.id, onBankDebitComplete, onBankDebitError);
    }
    
    public void onBankDebitDialogError( MobageError error )
    {
        print ("SampleApp; at C# BankDbtDlgOnError :: " + error.description);
    }
    
    public void onBankDebitDialogCancel()
    {
        print ("SampleApp; at C# BankDbtDlgOnCancel :: ");
    }
    
    public void onBankDebitComplete( MobageTransaction transaction )
    {
        print ("SampleApp; at C# BankDbtOnSuccess :: " + transaction.ToString());
    }
    
    public void onBankDebitError( MobageError error )
    {
        print ("SampleApp; at C# BankDbtOnError :: " + error.description);
    }

    public void onDialogComplete()
    {
        
    }

    // Use this for initialization
    void Awake () {
        // A later copy destroys its whole game object, not just this component.
        if( null != s_Instance ) {
            Destroy( gameObject );
            return;
        }
        s_Instance = this;

        DontDestroyOnLoad( gameObject );
    }
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
