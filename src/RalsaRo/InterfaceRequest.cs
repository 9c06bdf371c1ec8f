public delegate uint InterfaceRequestFunction(uint arg);

namespace RalsaRo
{
        public class InterfaceRequest
        {
                /// <summary>
                /// What an onfinish callback returns: Succes keeps the request, Retreat removes it.
                /// </summary>
                public enum FunctionReturnValues : uint
                {
                        Succes = 0,
                        Retreat = 1
                }

                /// <summary>
                /// The list is singly linked through this field. InsertAtEnd and InsertNext
                /// overwrite it.
                /// </summary>
                public InterfaceRequest next;              // Next Request on, or NULL if at end
                public byte command;             // Command:  MB_RC, MB_RI, MB_RD, MB_WC, MB_WR, MB_MC, MB_MW
                public byte slave;               // Slave Address
                /// <summary>
                /// The request list caps this at 10, sets it to 0 after a success, and uses it to
                /// choose where the request goes next.
                /// </summary>
                public byte attempt;             // Incremented by Interface Processor
                public ushort address1;          // Starting Address of Read
                public ushort address2;          // Starting Address of Write
                public byte[] data1;             // Location to Store Read Data (data/data return)
                public byte[] data2;             // Location to take write data (data/setpoint)
                public ushort index1;            // Offset to Store Data
                public ushort index2;            // Offset to take data
                public ushort quantity1;         // Number required to read
                public ushort quantity2;         // Number required to write
                /// <summary>
                /// Called with 0 after every completion, including failures. A non-zero return
                /// removes the request.
                /// </summary>
                public InterfaceRequestFunction onfinish;  // What to do on completion if state = success, return non zero to delete
                public bool repeat;              // Should be repeated if success, and onfinish returns zero

                /// <summary>
                /// default constructor
                /// </summary>
                public InterfaceRequest()
                {
                    /**
                     * Default initalizations
                     */
                    next    = null;
                    command = 0;
                    slave   = 0;
                    attempt = 0;
                    address1 = 0;
                    address2 = 0;
                    data1 = null;
                    data2 = null;
                    index1 = 0;
                    index2 = 0;
                    quantity1 = 0;
                    quantity2 = 0;
                    onfinish = null;
                    repeat = false;
                }

                /// <summary>
                /// constructor that replicates an existing instance of request
                /// </summary>
                /// <param name="request"></param>
                public InterfaceRequest(InterfaceRequest request) 
                { 
                    /**
                     * Assigns the request members to an instance of InterfaceRequest 
                    */
                    next = null;
                    command=request.command;
                    slave=request.slave;
                    attempt=request.attempt;
                    address1=request.address1;
                    address2=request.address2;
                    data1=request.data1;
                    data2=request.data2;
                    index1=request.index1;
                    index2=request.index2;
                    quantity1=request.quantity1;
                    quantity2=request.quantity2;
                    onfinish=request.onfinish;
                    repeat=request.repeat;
                }
        }
}
