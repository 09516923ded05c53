/*
 * Pairs a parsed SMS packet with an integer id; both are set once in the constructor and only read
 * afterwards.
 */
using System;

using LanteRia.LibXMS2;

namespace LanteRia.LibXMS2
    {
    /// <summary>
    /// This class repesents a SMS Packet and related information
    /// </summary>
    public class SMS
        {

        #region Fields

        Object packet;
        Int32 id;

        #endregion

        #region Properties

        public Object Packet
            {
            get
                {
                return packet;
                }
            }

        public Int32 ID
            {
            get
                {
                return id;
                }
            }

        #endregion

        #region Constructor

        /// <summary>
        /// The packet is held as Object, so it can be whatever SmsParser.Parse returned: a deliver,
        /// submit or status-report packet, or null.
        /// </summary>
        public SMS(Int32 id, Object packet)
            {
            this.id = id;
            this.packet = packet;
            }

        #endregion
        }
    }
