/*
 * Work items are plain data classes with public fields and no behaviour. A sender fills in only
 * the fields its kind of request uses. Several items carry no data at all, because their type is
 * the whole request.
 */
namespace ZALLETO
{
    /// <summary>
    /// Base of every work item; the worker tells items apart by their type.
    /// </summary>
    public abstract class QWI
    {
    }

    public class QWI_PING : QWI
    {
    }

    public class QWI_CONNECT : QWI
    {
        public string port;

        public QWI_CONNECT()
        {
        }
    }
    public class QWI_COMMAND_PROCESS : QWI
    {

    }

    /// <summary>
    /// Because this derives from QWI_COMMAND_PROCESS, a type test for QWI_COMMAND_PROCESS also
    /// matches items that carry a parameter of any type T.
    /// </summary>
    public class QWI_COMMAND_PROCESS_WITH_PARAM<T> : QWI_COMMAND_PROCESS
    {
        public T param;
    }

    public class QWI_DISCONNECT : QWI
    {
    }

    public class QWI_LOADFW : QWI
    {
        public int addr;
        public int totalbytes;
        public byte[] bytes;
        public FWTYPE type;
    }

    public class QWI_LOADFW_ALT : QWI
    {
        public int totalbytes;
        public byte[] bytes;

    }

    /// <summary>
    /// Polls the flash status again for the firmware of the given type.
    /// </summary>
    public class QWI_FWPROGRESS : QWI
    {
        public FWTYPE type;

        /// <summary>
        /// The type must be given at construction; the other items have their fields set after
        /// creation.
        /// </summary>
        public QWI_FWPROGRESS(FWTYPE type)
        {
            this.type = type;
        }
    }

    public class QWI_FWPROGRESS_ALT : QWI
    {
        public byte[] bytes;
    }

    public class QWI_CAPTURE : QWI
    {
        public int depth;
        public int ptdepth;
        public bool informatory;
        public int interval;
        public string[] vars;
        public string trig;
        public int trigmode;
        public double trig1;
        public double trig2;
        public int submode;
        public CAPTYPE capType;
    }

    public class QWI_CAPTURE_ABORT : QWI
    {
    }

    public class QWI_UPOB : QWI
    {
        public int addr;
        public int totalbytes;
        public byte[] bytes;

    }

    public class QWI_UPOB_PROGRESS : QWI
    {
    }

    public class QWI_READ_GD : QWI
    {
    }

    public class QWI_DELAY : QWI
    {
        public int delay;
    }
}
