namespace SELBERO.PF.GUI.DTM
{
}

namespace CodeWrights.CanOpenMaster
{
}

namespace DevExpress.XtraEditors
{
}

namespace CWJobManager.Jobs
{
}
