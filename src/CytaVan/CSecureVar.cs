/*
 * Keeps a value of up to eight bytes hidden in memory: each write XORs its bytes with a
 * per-instance key, stores them in one of twenty randomly chosen slots, refills the previous slot
 * with garbage and saves a second XOR copy for checking. Reads locate the active slot, optionally
 * compare it with that copy, and XOR the bytes back. CSecureVar<T> converts T to and from bytes
 * with BitConverter, while the base class owns slots, keys and indexes. Random bytes come from the
 * static WellRng shared by all instances, and NotifyEvent relays failed checks.
 */
using System;
using System.Runtime.InteropServices;

namespace CytaVan
{
    #region 이벤트 정의: 변조 신고

    /// <summary>
    /// Global switch and handler for failed integrity checks; GetValue only runs checks once
    /// bEnable is true.
    /// </summary>
    internal static class NotifyEvent
    {
        public delegate void CallbackFalsificationNotify();

        public static bool bEnable = false;

        public static event CallbackFalsificationNotify CallbackFalsificationNotifyHandler;

        /// <summary>
        /// Does nothing when no handler has been registered.
        /// </summary>
        public static void NotifyFalsification()
        {
            if( CallbackFalsificationNotifyHandler != null )
            {
                CallbackFalsificationNotifyHandler();
            }
        }

        /// <summary>
        /// Assigns rather than adds, so a second call replaces the first handler, and checking is
        /// switched on even if callback is null.
        /// </summary>
        public static void SetCallback( CallbackFalsificationNotify callback )
        {
            bEnable = true;
            CallbackFalsificationNotifyHandler = callback;
        }
    }

    #endregion

    #region 보안 라이브러리

    /// <summary>
    /// Slot bookkeeping shared by every CSecureVar&lt;T&gt;; Initialize must run before any other
    /// method, since it creates the keys and the slot arrays.
    /// </summary>
    public class CSecureVarBase
    {
        /// <summary>
        /// Per-instance key XORed byte by byte with the stored value; only the first m_nTypeSize
        /// bytes are used.
        /// </summary>
        protected byte[] m_abyDataXorKey;
        /// <summary>
        /// Copy of the active slot's bytes XORed with m_byVerifXorKey, rewritten on every SetValue
        /// and compared by VerifyValue.
        /// </summary>
        protected byte[] m_acVerifyStorage;
        protected byte m_byVerifXorKey;
        /// <summary>
        /// Slot the last SetValue wrote to; GetCurrentStrgIndex falls back to a scan if it is not
        /// marked active.
        /// </summary>
        protected int m_nActiveIndex;
        public int m_nDataType;

        /// <summary>
        /// Slot that was current before the last write, avoided along with the current one when
        /// choosing the next slot.
        /// </summary>
        protected int m_nOldIndex;
        /// <summary>
        /// Number of bytes actually stored, set by Initialize; 1 to 8 for the types Set accepts.
        /// </summary>
        protected int m_nTypeSize;
        /// <summary>
        /// Twenty slots, each with an eight-byte storage array, an eight-byte garbage array and an
        /// active flag.
        /// </summary>
        protected DATA_STRG[] m_pstStrg;
        protected WellRng m_WellRng;

        #region 생성자

        public CSecureVarBase()
        {

        }
        #endregion

        #region 외부에 제공한 메소드 정의
        // 메모리 할당
        protected bool AllocMem()
        {
            // The count 20 here must match the loops in GetCurrentStrgIndex and SetMemInit and the
            // GetRandom(0, 19) range in GetStrgIndexToSave.
            m_pstStrg = new DATA_STRG[20];

            for( int i = 0; i < 20; i++ )
            {
                m_pstStrg[ i ].acStorage = new byte[ 8 ];
                m_pstStrg[ i ].acGarbage = new byte[ 8 ];
            }

            m_acVerifyStorage = new byte[ 8 ];
            return true;
        }

        /// <summary>
        /// Prefers m_nActiveIndex, then the first slot flagged active, and falls back to slot 0
        /// when none is.
        /// </summary>
        protected int GetCurrentStrgIndex()
        {
            if( m_pstStrg[ m_nActiveIndex ].bActive )
            {
                return m_nActiveIndex;
            }

            for( int i = 0; i < 20; i++ )
            {
                if( m_pstStrg[ i ].bActive )
                {
                    return i;
                }
            }
            return 0;
        }

        protected int GetRandom( int nMin, int nMax )
        {
            // Reduces the generator output modulo the range width; GetRandom(0, 19) yields a
            // remainder from 0 to 19, and GetRandom(0, 255) a full byte.
            return (int) ( ( WellRng.WELLRNG512() % ( nMax - nMin + 1 ) ) ) + nMin;
        }

        protected void GetStrgIndexToSave( out int nIndex, out int nOldIndex )
        {
            nIndex = 0;
            nOldIndex = 0;

            // 현재 활성화된 데이터 보관소 인덱스를 가져온다.
            int nCurIndex = GetCurrentStrgIndex();

            int i = 0;
            int nNewIndex = 0;

            // Up to ten draws looking for a slot that is neither current nor the one before it; if
            // all ten miss, the last draw is used as is, which may equal the current slot.
            while( ++i <= 10 )
            {
                nNewIndex = GetRandom( 0, 19 );
                if( nNewIndex != nCurIndex && nNewIndex != m_nOldIndex )
                {
                    break;
                }
            }

            // Remembered so the next call also avoids the slot being vacated now.
            m_nOldIndex = nCurIndex;

            nOldIndex = nCurIndex;
            nIndex = nNewIndex;
        }

        protected int GetTickTime()
        {
            return Environment.TickCount;
        }

        protected void GetValue( byte[] pBuff, int nBuffSize )
        {
            // Rejects an empty buffer, and a buffer larger than eight bytes that is still smaller
            // than the stored type; with the eight-byte buffer Get passes, neither applies.
            if( nBuffSize == 0 )
            {
                return;
            }

            if( ( nBuffSize > 8 ) && ( m_nTypeSize > nBuffSize ) )
            {
                return;
            }

            // 숨겨놓은 데이터를 호출한다.
            int nIndex = GetCurrentStrgIndex();

            // A failed check only raises the notification; the bytes are still decoded and
            // returned.
            if( NotifyEvent.bEnable && ( !VerifyValue( nIndex ) ) )
            {
                NotifyEvent.NotifyFalsification();
            }

            // Only m_nTypeSize bytes are written, so the higher bytes of pBuff keep what the
            // caller put there; Get relies on a fresh zeroed buffer.
            for( int i = 0; i < m_nTypeSize; i++ )
            {
                pBuff[ i ] = (byte) ( m_pstStrg[ nIndex ].acStorage[ i ] ^ m_abyDataXorKey[ i ] );
            }
        }

        protected void Initialize( Type t )
        {
            // 랜덤을 초기화 시킨다.
            WellRng.WELLINIT();

            // 해당 변수 타입의 크기를 가져온다.
            if( t.Equals( typeof( System.Boolean ) ) )
            {
                // Set by hand because Marshal.SizeOf gives the unmanaged size, which for bool and
                // char differs from their one and two managed bytes.
                m_nTypeSize = 1;
            }
            else if( t.Equals( typeof( System.Char ) ) )
            {
                m_nTypeSize = 2;
            }
            else
            {
                // For example int gives 4, long and double give 8; wider types make SetMemInit and
                // Set return without storing anything.
                m_nTypeSize = Marshal.SizeOf(t);
            }

            m_nActiveIndex = 0;
            m_nOldIndex = 0;

            // 데이터 난수를 생성한다.
            m_abyDataXorKey = new byte[ 8 ];
            for( int i = 0; i < 8; i++ )
            {
                m_abyDataXorKey[ i ] = (byte) GetRandom( 0, 255 );
            }

            // 무결성 Verify 난수를 생성한다.
            m_byVerifXorKey = (byte) GetRandom( 0, 255 );

            // 메모리를 Alloc해서 가비지를 채운다.
            AllocMem();

            // Must follow AllocMem: it fills every slot with garbage and then stores an initial
            // zero value, so a fresh variable reads back as 0.
            SetMemInit( m_nTypeSize );
        }

        // 무결성 체크(검증)를 위한 값을 저장한다.
        protected void SetIntegrityCheckValue( int nActiveIndex )
        {
            // Only the first m_nTypeSize bytes are refreshed; the rest of m_acVerifyStorage stays
            // zero and is never compared.
            for( int i = 0; i < m_nTypeSize; i++ )
            {
                m_acVerifyStorage[ i ] = (byte) ( m_pstStrg[ nActiveIndex ].acStorage[ i ] ^ m_byVerifXorKey );
            }
        }

        // 메모리 버퍼의 모든 영역을 가비지로 초기화한다.
        protected void SetMemInit( int nTypeSize )
        {
            // Skips everything when the slots are missing or the type is wider than eight bytes.
            if( ( m_pstStrg == null ) || ( nTypeSize > 8 ) )
            {
                return;
            }

            for( int i = 0; i < 20; i++ )
            {
                for( int j = 0; j < nTypeSize; j++ )
                {
                    // Storage and garbage start equal, so each slot's garbage array is what
                    // SetValue later copies back when that slot is vacated.
                    byte byGarbage = (byte) GetRandom( 0, 255 );

                    m_pstStrg[ i ].acStorage[ j ] = byGarbage;
                    m_pstStrg[ i ].acGarbage[ j ] = byGarbage;
                }
            }
            // Marking slot 0 active gives the following SetValue a current slot to move away from.
            m_pstStrg[ 0 ].bActive = true;

            byte[] byTemp = new byte[ 8 ];
            // A new eight-byte array is all zero bytes, which becomes the initial stored value.
            SetValue( byTemp, byTemp.Length );
        }

        protected bool SetValue( byte[] pBuff, int nBuffSize )
        {
            if( nBuffSize == 0 )
            {
                return false;
            }

            if( ( nBuffSize > 8 ) && ( m_nTypeSize > nBuffSize ) )
            {
                return false;
            }

            // 데이터를 숨길 보관소 인덱스를 선정한다.
            int nIndex = 0;
            int nOldIndex = 0;

            // The new slot is written and marked active before the old one is wiped.
            GetStrgIndexToSave( out nIndex, out nOldIndex );

            // 데이터를 숨긴다.
            for( int i = 0; i < m_nTypeSize; i++ )
            {
                m_pstStrg[ nIndex ].acStorage[ i ] = (byte) ( pBuff[ i ] ^ m_abyDataXorKey[ i ] );
            }
            m_nActiveIndex = nIndex;

            m_pstStrg[ nIndex ].bActive = true;

            // 이전에 사용하던 숨김 보관소를 가비지로 초기화한다.
            if( nIndex != nOldIndex )
            {
                // Restores the vacated slot's original garbage so the old encoded value no longer
                // sits there; skipped when the ten draws landed on the same slot.
                Buffer.BlockCopy( m_pstStrg[ nOldIndex ].acGarbage, 0,
                                  m_pstStrg[ nOldIndex ].acStorage, 0, m_nTypeSize );
                m_pstStrg[ nOldIndex ].bActive = false;
            }

            // 무결성 체크를 위한 값을 저장한다.
            SetIntegrityCheckValue( nIndex );

            return true;
        }

        // 데이터 무결정 체크
        protected bool VerifyValue( int nActiveIndex )
        {
            // Fails on the first byte of the slot that no longer matches the check copy, for
            // example after the slot is changed without going through SetValue.
            for( int i = 0; i < m_nTypeSize; i++ )
            {
                byte byTemp = (byte) ( m_pstStrg[ nActiveIndex ].acStorage[ i ] ^ m_byVerifXorKey );
                if( byTemp != m_acVerifyStorage[ i ] )
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }

    /// <summary>
    /// T must be a primitive of at most eight bytes for a value to be stored; Set returns false for
    /// wider types.
    /// </summary>
    public class CSecureVar<T> : CSecureVarBase where T : IConvertible
    {
        #region 생성자

        public CSecureVar()
        {
            // Leaves the stored value at the zero written by SetMemInit.
            Initialize( typeof( T ) );
        }
        public CSecureVar( T value )
        {
            Initialize( typeof( T ) );
            Set( value );
        }
        #endregion

        #region byte 배열을 변수의 타입으로 변환한다.
        /// <summary>
        /// Each converter decodes from the start of the buffer with BitConverter, and
        /// Convert.ChangeType then turns the result into T.
        /// </summary>
        public T ConvertBool( byte[] acBuff )
        {
            return (T) Convert.ChangeType( BitConverter.ToBoolean( acBuff, 0 ), typeof( T ) );
        }
        public T ConvertDouble( byte[] acBuff )
        {
            return (T) Convert.ChangeType( BitConverter.ToDouble( acBuff, 0 ), typeof( T ) );
        }
        public T ConvertFloat( byte[] acBuff )
        {
            return (T) Convert.ChangeType( BitConverter.ToSingle( acBuff, 0 ), typeof( T ) );
        }
        public T ConvertInt16( byte[] acBuff )
        {
            return (T) Convert.ChangeType( BitConverter.ToInt16( acBuff, 0 ), typeof( T ) );
        }
        public T ConvertInt32( byte[] acBuff )
        {
            return (T) Convert.ChangeType( BitConverter.ToInt32( acBuff, 0 ), typeof( T ) );
        }
        public T ConvertInt64( byte[] acBuff )
        {
            return (T) Convert.ChangeType( BitConverter.ToInt64( acBuff, 0 ), typeof( T ) );
        }

        #endregion

        #region 외부에 제공한 메소드 정의
        public T Get()
        {
            // 일반적으로 사용될 수 있다면 64bit까지 보관한다 판단하고 64비트 변수를 받는다.
            byte[] byBuff = new byte[8];
            GetValue( byBuff, byBuff.Length );// 숨겨진 값을 읽어온다.

            // Dispatches on stored size, with T checked only where bool, float and double share a
            // size with integer types.
            switch( m_nTypeSize )// 크기에 대한 타입에 따라 데이터를 가져온다.
            {
                // One-byte non-bool types are read as an Int16 from the stored byte plus a zero
                // byte, then converted to T.
                case 1:
                    if( typeof( T ).Equals( typeof( System.Boolean ) ) )
                    {
                        return ConvertBool( byBuff );
                    }

                    return ConvertInt16( byBuff );

                case 2:
                    return ConvertInt16( byBuff );

                case 4:

                    if( typeof( T ).Equals( typeof( System.Single ) ) )
                    {
                        return ConvertFloat( byBuff );
                    }

                    return ConvertInt32( byBuff );

                case 8:

                    if( typeof( T ).Equals( typeof( System.Double ) ) )
                    {
                        return ConvertDouble( byBuff );
                    }

                    return ConvertInt64(byBuff);

                default:

                    return ConvertInt64( byBuff );
            }
        }

        public bool Set( T value )
        {
            if( m_nTypeSize > 8 )
            {
                return false;
            }

            byte[] byBuff;

            // Float and double keep their IEEE bit patterns; everything else, including bool and
            // char, goes through Convert.ToInt64 and yields eight bytes.
            if( typeof( T ).Equals( typeof( System.Single ) ) )
            {
                byBuff = BitConverter.GetBytes( Convert.ToSingle( value ) );
            }
            else if( typeof( T ).Equals( typeof( System.Double ) ) )
            {
                byBuff = BitConverter.GetBytes( Convert.ToDouble( value ) );
            }
            else
            {
                // Example: Set(300) for an int gives the bytes 2C 01 00 00 00 00 00 00 on a
                // little-endian machine; SetValue keeps the first four, and Get reads them back
                // with ToInt32 as 300.
                byBuff = BitConverter.GetBytes( Convert.ToInt64( value ) );
            }

            return SetValue( byBuff, byBuff.Length );
        }
        #endregion
    }
    #endregion
}
