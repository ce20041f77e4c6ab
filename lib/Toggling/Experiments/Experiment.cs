using System.Collections.Generic;

namespace Toggling.Experiments
{
    /// <summary>
    /// The variants an experiment can deal.
    /// </summary>
    public interface IExperimentVariants<T>
    {
        IEnumerable<T> Variants { get; }
    }

    /// <summary>
    /// Deals one of the variants to this user.
    /// </summary>
    public interface ICroupier<T>
    {
        T Deal(IEnumerable<T> variants);
    }

    /// <summary>
    /// Keeps each experiment's variant, as text, under the experiment's key.
    /// </summary>
    public interface IExperimentVariantStorage
    {
        /// <summary>
        /// Null when nothing is kept under the key.
        /// </summary>
        string GetVariant(string key);

        void SetVariant(string key, string variant);
    }

    public interface IVariantsStringConverter<T>
    {
        string ConvertToString(T variant);

        T ConvertFromString(string variant);
    }

    /// <summary>
    /// The first read of Variant has the croupier deal one of the variants and keeps it in the
    /// storage under the experiment's key; later reads, also by a new instance, give the kept one.
    /// </summary>
    public abstract class Experiment<TVariants, TVariant> where TVariants : IExperimentVariants<TVariant>
    {
        private readonly TVariants _variants;
        private readonly ICroupier<TVariant> _croupier;
        private readonly IExperimentVariantStorage _storage;
        private readonly IVariantsStringConverter<TVariant> _converter;
        private readonly string _storageKey;

        protected Experiment(TVariants variants, ICroupier<TVariant> croupier, IExperimentVariantStorage storage,
            IVariantsStringConverter<TVariant> converter, string storageKey)
        {
            _variants = variants;
            _croupier = croupier;
            _storage = storage;
            _converter = converter;
            _storageKey = storageKey;
        }

        public TVariant Variant
        {
            get
            {
                var kept = _storage.GetVariant(_storageKey);
                if (kept != null)
                {
                    return _converter.ConvertFromString(kept);
                }

                var variant = _croupier.Deal(_variants.Variants);
                _storage.SetVariant(_storageKey, _converter.ConvertToString(variant));
                return variant;
            }
        }
    }
}
