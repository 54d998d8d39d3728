using System;
using System.Collections.Generic;
using NetProtocol.Delegates;
using NetProtocol.Entities;

namespace NetProtocol.Interfaces
{
    /// <summary>
    ///     编译器
    /// </summary>
    public interface IConvertBuilder
    {
        /// <summary>
        ///     改变当前协议版本
        /// </summary>
        /// <param name="protocolVersion">版本，如：“1.0.0.0”</param>
        /// <returns>改变成功：true</returns>
        bool TryChangeProtocolVersion(Version protocolVersion);

        /// <summary>
        ///     改变当前协议版本
        /// </summary>
        /// <param name="protocolVersion">字符串版本，如：“1.0.0.0”</param>
        /// <returns>改变成功：true</returns>
        bool TryChangeProtocolVersion(string protocolVersion);

        /// <summary>
        ///     映射
        /// </summary>
        /// <param name="mappings">映射组</param>
        void PushMapping(List<Mapping> mappings);

        /// <summary>
        ///     创建类型，比如：Microsoft.Xna.Framework.Graphics.Texture2D
        /// </summary>
        /// <param name="typeName">类全名</param>
        /// <returns>类</returns>
        Type CreateType(string typeName);

        /// <summary>
        ///     获取填充按字段定义
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="setFunc">函数设定</param>
        /// <param name="types">初始值组</param>
        /// <returns>填充</returns>
        Fill<T> GetFillDirect<T>(Action<Fill<T>> setFunc = null, ICollection<Type> types = null);

        /// <summary>
        ///     获取随机填充
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="setFunc">函数设定</param>
        /// <param name="types">初始值组</param>
        /// <returns>填充</returns>
        Fill<T> GetFillRandom<T>(Action<Fill<T>> setFunc = null, ICollection<Type> types = null);

        /// <summary>
        ///     获取相等
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="setFunc">函数设定</param>
        /// <param name="types">初始值组</param>
        /// <returns>相等</returns>
        Equals<T> GetEquals<T>(Action<Equals<T>> setFunc = null, ICollection<Type> types = null);

        /// <summary>
        ///     获取最大尺寸
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="setFunc">函数设定</param>
        /// <param name="types">初始值组</param>
        /// <returns>尺寸函数</returns>
        SizeOf<T> GetMaxSize<T>(Action<SizeOf<T>> setFunc = null, ICollection<Type> types = null);

        /// <summary>
        ///     获取尺寸函数
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="setFunc">函数设定</param>
        /// <param name="types">初始值组</param>
        /// <returns>尺寸函数</returns>
        SizeOf<T> GetSizeOf<T>(Action<SizeOf<T>> setFunc = null, ICollection<Type> types = null);

        /// <summary>
        ///     获取写入
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="setFunc">函数设定</param>
        /// <param name="types">初始值组</param>
        /// <returns>写入函数</returns>
        Write<T> GetWrite<T>(Action<Write<T>> setFunc = null, ICollection<Type> types = null);

        /// <summary>
        ///     写入
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="sizeOf">尺寸函数</param>
        /// <param name="write">写入函数</param>
        /// <param name="entity">实体</param>
        /// <param name="buffer">目标 bytes</param>
        /// <returns>执行成功：true</returns>
        bool Write<T>(SizeOf<T> sizeOf, Write<T> write, T entity, byte[] buffer);

        /// <summary>
        ///     获取读取
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="setFunc">函数设置</param>
        /// <param name="types">初始值组</param>
        /// <returns>读取</returns>
        Read<T> GetRead<T>(Action<Read<T>> setFunc = null, ICollection<Type> types = null);

        /// <summary>
        ///     获取文本函数
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="setFunc">函数设置</param>
        /// <param name="types">初始值组</param>
        /// <returns>文本函数</returns>
        Text<T> GetText<T>(Action<Text<T>> setFunc = null, ICollection<Type> types = null);

        /// <summary>
        ///     获取转字符串函数
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="setFunc">函数设置</param>
        /// <param name="types">初始值组</param>
        /// <returns>转字符串函数</returns>
        ToString<T> GetToString<T>(Action<ToString<T>> setFunc = null, ICollection<Type> types = null);
    }
}
