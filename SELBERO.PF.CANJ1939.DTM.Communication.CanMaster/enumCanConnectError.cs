/*
 * Names the possible outcomes of a CAN master connect attempt; ERROR_NONE takes the default value
 * 0 and the other members count up from 1 in declaration order.
 */
namespace SELBERO.PF.CANJ1939.DTM.Communication.CanMaster
{
    public enum enumCanConnectError
    {
        ERROR_NONE,
        AlreadyConnected,
        ERROR_INIT_WITH_DEV,
        ERROR_STACK_INIT,
        ERROR_TIMER_SETUP,
        ERROR_REG_ERRCTRL,
        ERROR_REG_EMCY,
        ERROR_REG_CL_READ,
        ERROR_REG_CL_WRITE,
        ERROR_REG_PDO,
        ERROR_REG_COMM_EVENT,
        ERROR_ENABLE_CAN,
        ERROR_TIME_WRITE,
        ERROR_SET_CONSUMER,
        ERROR_CONNECT,
        ERROR_REG_LSS,
        ERROR_REG_CANSTATE
    }
}
