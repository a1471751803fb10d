/*
 * Decides whether a file has an expected SHA-256 hash. The file is found from a directory path
 * stored in the registry plus RelativePath. The match result is turned into true or false
 * according to Expected. The hash lives in a private byte collection that wraps the constructor's
 * list, and SHA256Hash hands out that same object, so edits through either reach what IsTrue
 * compares.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Messaging;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
    /// <summary>
    /// パソコン上のレジストリにパスが格納されているファイルと一致するかどうかを判定するクラス。
    /// </summary>
    /// <remarks>
    /// 「チェックサム」ではなく「ハッシュ値」であることに注意してください。
    /// </remarks>
    [Serializable()]
    public class RegistrySpecifiedFileHashCondition : AbstractBooleanConditionBase
    {
        #region フィールド
        /// <summary>
        /// パソコン上に存在することが想定されるファイルのハッシュ値。
        /// </summary>
        private Collection<Byte> sha256Hash = new Collection<Byte>();
        #endregion

        /// <summary>
        /// This parameterless constructor is kept for serialization. It leaves sha256Hash empty, so
        /// IsTrue returns false until a hash is set.
        /// </summary>
        public RegistrySpecifiedFileHashCondition()
            : base()
        {
            return;
        }

        /// <summary>
        /// <see cref="RegistrySpecifiedFileHashCondition"/>クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="registryPath">
        /// 参照するパソコン上のレジストリ。
        /// </param>
        /// <param name="relativePath">
        /// レジストリに格納されたディレクトリパスからのそのファイルの相対パス。
        /// </param>
        /// <param name="sha256Hash">
        /// パソコン上に存在することが想定されるファイルのハッシュ値。
        /// </param>
        /// <param name="isMatched">
        /// 一致の需要。trueならば一致する条件、falseなら一致しない条件。
        /// </param>
        public RegistrySpecifiedFileHashCondition(String registryPath, String relativePath, IList<Byte> sha256Hash, Boolean isMatched)
        {
            this.RegistryPath = registryPath;
            this.RelativePath = relativePath;
            // Collection<Byte>(IList<Byte>) wraps the caller's list without copying it, so later
            // changes to that list show through SHA256Hash and IsTrue. A null argument throws
            // ArgumentNullException here.
            this.sha256Hash = new Collection<Byte>(sha256Hash);
            this.Expected = isMatched;
            return;
        }

        #region プロパティの定義
        /// <inheritdoc/>
        public override bool IsTrue
        {
            get
            {
                // A SHA-256 hash is 32 bytes. Any other stored length makes the result false
                // before the registry or file is touched, for both values of Expected.
                if (this.sha256Hash == null || this.sha256Hash.Count != 32)
                {
                    return false;
                }
                Byte[] fileHash;
                try
                {
                    // If the path or the hash cannot be obtained, the result is false for both
                    // values of Expected, so a missing file does not satisfy a not-matched
                    // condition either.
                    if (!actual.GetRegistrySpecifiedFileHash(this.RegistryPath, this.RelativePath, out fileHash))
                    {
                        return false;
                    }
                }
                catch (InvalidUpdateConditionException)
                {
                    throw;
                }
                // Bytes are compared one by one and the first mismatch decides. Example: with
                // Expected false, a file hash differing in any one byte gives true, and identical
                // hashes give false.
                for (Int32 i = 0; i < 32; i++)
                {
                    if (fileHash[i] != this.sha256Hash[i])
                    {
                        return !this.Expected;
                    }
                }
                return this.Expected;
            }
        }

        /// <summary>
        /// レジストリのキーの情報を取得または設定します。
        /// </summary>
        public String RegistryPath
        {
            get;
            set;
        }

        /// <summary>
        /// 比較対象となる相対パス値を取得または設定します。
        /// </summary>
        public String RelativePath
        {
            get;
            set;
        }
        
        /// <summary>
        /// パソコン上に存在することが想定されるファイルのハッシュ値を取得します。
        /// </summary>
        public Collection<Byte> SHA256Hash
        {
            get
            {
                // Returns the field itself, not a copy, so callers can edit the expected hash in
                // place.
                return this.sha256Hash;
            }
        }
        #endregion

    }
}
