namespace SELBERO.PF.GUI.DTM
{
}

namespace CodeWrights.CanOpenMaster
{
}

namespace CWJobManager.Jobs
{
}
