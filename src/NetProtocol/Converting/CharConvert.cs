using System.Collections.Generic;
using NetProtocol.Entities;
using NetProtocol.Interfaces;
using System.Linq.Expressions;

namespace NetProtocol.Converting {
    /// <summary>
    /// 提供编码：字符类型
    /// </summary>
    internal sealed class CharConvert : BaseConverter {

        /// <summary>
        /// Created on first access of Instance and then reused. The methods in this class are plain
        /// public methods, not overrides, and each returns false without adding any expression, so
        /// char members get no generated code from here.
        /// </summary>
        private static CharConvert _instance;
        public static CharConvert Instance { get { return _instance ?? (_instance = new CharConvert()); } }
        /// <summary>
        /// Drops the cached instance, so the next access to Instance builds a new one.
        /// </summary>
        public static void Clear() { _instance = null; }

        #region static public bool GetFillDirect<T>(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow)
        /// <summary>
        /// NetProtocol.Converting.CharConvert::GetFillDirect: No transformation!
        /// </summary>
        /// <typeparam name="T">delegate类型</typeparam>
        /// <param name="expressions">创建代码</param>
        /// <param name="parameterManager">参数管理器</param>
        /// <param name="mapRow">参数对象</param>
        /// <returns></returns>
        public bool GetFillDirect<T>(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow) { return false; }
        /// <summary>
        /// NetProtocol.Converting.CharConvert::GetFillRandom: No transformation!
        /// </summary>
        /// <typeparam name="T">delegate类型</typeparam>
        /// <param name="expressions">创建代码</param>
        /// <param name="parameterManager">参数管理器</param>
        /// <param name="mapRow">参数对象</param>
        /// <returns></returns>
        public bool GetFillRandom<T>(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow) { return false; }
        #endregion

        #region static public bool SizeOf<T>(IList<Expression> expressions, IParameterManager pm)
        /// <summary>
        /// NetProtocol.Converting.CharConvert::SizeOf: No transformation!
        /// </summary>
        /// <param name="expressions">创建代码</param>
        /// <param name="parameterManager">参数管理器</param>
        /// <param name="mapRow">参数对象</param>
        /// <returns></returns>
        public bool SizeOf(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow) { return false; }
        #endregion

        #region static public bool Write<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember)
        /// <summary>
        /// NetProtocol.Converting.CharConvert::Write: No transformation!
        /// </summary>
        /// <param name="expressions">创建代码</param>
        /// <param name="parameterManager">参数管理器</param>
        /// <param name="mapRow">参数对象</param>
        /// <returns></returns>
        public bool Write(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow) { return false; }
        #endregion

        #region static public bool Read<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember)
        /// <summary>
        /// NetProtocol.Converting.CharConvert::Read: No transformation!
        /// </summary>
        /// <param name="expressions">创建代码</param>
        /// <param name="parameterManager">参数管理器</param>
        /// <param name="mapRow">参数对象</param>
        /// <returns></returns>
        public bool Read(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow) { return false; }
        #endregion

    }

}
