using UnityEngine;
using UnityEngine.CrashLog;


// OBSERVAÇÕES:
// This Script can be added to another 
// object instead of creating a new one

public class UnityPerformance:MonoBehaviour
{
    //Variáveis nativas do script para
    //acesso ao projeto e sua versão
	[SerializeField]
	string projectID;
	[SerializeField]
	string version;


	//Inicialização do script
    void Start()
    {
	    //Verificação por crashs
	    //Initializes Crash Reporting
		CrashReporting.Init(projectID, version, string.Empty);
		
    }

	void Update(){
		
	}
}
