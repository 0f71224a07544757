using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace ralbeVia.Utils.UpdateService
{
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [DataContract(Namespace = "http://update.example/", Name = "UpdateInfo")]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class UpdateInfo : IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;

        private bool IsCurrentField;

        [OptionalField]
        private string ProductNameField;

        [OptionalField]
        private string VersionOfUpdateField;

        [OptionalField]
        private string DownloadURLField;

        [OptionalField]
        private string InfoURLField;

        private int UpdateSizeInMBField;

        private bool IsMandatoryField;

        private bool IsLastFreeVersionField;

        private bool LicenseIsInvalidField;

        private double SpecialUpgradePriceField;

        private System.Nullable<System.DateTime> SpecialUpgradePriceEndDateField;

        private double OrgUpgradePriceField;

        private double SpecialPriceField;

        private System.Nullable<System.DateTime> SpecialPriceEndDateField;

        private double OrgPriceField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        [DataMember(IsRequired=true)]
        public bool IsCurrent
        {
            get
            {
                return this.IsCurrentField;
            }
            set
            {
                if ((this.IsCurrentField.Equals(value) != true))
                {
                    this.IsCurrentField = value;
                    this.RaisePropertyChanged("IsCurrent");
                }
            }
        }
        
        [DataMember(EmitDefaultValue=false)]
        public string ProductName
        {
            get
            {
                return this.ProductNameField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ProductNameField, value) != true))
                {
                    this.ProductNameField = value;
                    this.RaisePropertyChanged("ProductName");
                }
            }
        }
        
        [DataMember(EmitDefaultValue=false)]
        public string VersionOfUpdate
        {
            get
            {
                return this.VersionOfUpdateField;
            }
            set
            {
                if ((object.ReferenceEquals(this.VersionOfUpdateField, value) != true))
                {
                    this.VersionOfUpdateField = value;
                    this.RaisePropertyChanged("VersionOfUpdate");
                }
            }
        }
        
        [DataMember(EmitDefaultValue=false, Order=3)]
        public string DownloadURL
        {
            get
            {
                return this.DownloadURLField;
            }
            set
            {
                if ((object.ReferenceEquals(this.DownloadURLField, value) != true))
                {
                    this.DownloadURLField = value;
                    this.RaisePropertyChanged("DownloadURL");
                }
            }
        }
        
        [DataMember(EmitDefaultValue=false, Order=4)]
        public string InfoURL
        {
            get
            {
                return this.InfoURLField;
            }
            set
            {
                if ((object.ReferenceEquals(this.InfoURLField, value) != true))
                {
                    this.InfoURLField = value;
                    this.RaisePropertyChanged("InfoURL");
                }
            }
        }
        
        [DataMember(IsRequired=true, Order=5)]
        public int UpdateSizeInMB
        {
            get
            {
                return this.UpdateSizeInMBField;
            }
            set
            {
                if ((this.UpdateSizeInMBField.Equals(value) != true))
                {
                    this.UpdateSizeInMBField = value;
                    this.RaisePropertyChanged("UpdateSizeInMB");
                }
            }
        }
        
        [DataMember(IsRequired=true, Order=6)]
        public bool IsMandatory
        {
            get
            {
                return this.IsMandatoryField;
            }
            set
            {
                if ((this.IsMandatoryField.Equals(value) != true))
                {
                    this.IsMandatoryField = value;
                    this.RaisePropertyChanged("IsMandatory");
                }
            }
        }
        
        [DataMember(IsRequired=true, Order=7)]
        public bool IsLastFreeVersion
        {
            get
            {
                return this.IsLastFreeVersionField;
            }
            set
            {
                if ((this.IsLastFreeVersionField.Equals(value) != true))
                {
                    this.IsLastFreeVersionField = value;
                    this.RaisePropertyChanged("IsLastFreeVersion");
                }
            }
        }
        
        [DataMember(IsRequired=true, Order=8)]
        public bool LicenseIsInvalid
        {
            get
            {
                return this.LicenseIsInvalidField;
            }
            set
            {
                if ((this.LicenseIsInvalidField.Equals(value) != true))
                {
                    this.LicenseIsInvalidField = value;
                    this.RaisePropertyChanged("LicenseIsInvalid");
                }
            }
        }
        
        [DataMember(IsRequired=true, Order=9)]
        public double SpecialUpgradePrice
        {
            get
            {
                return this.SpecialUpgradePriceField;
            }
            set
            {
                if ((this.SpecialUpgradePriceField.Equals(value) != true))
                {
                    this.SpecialUpgradePriceField = value;
                    this.RaisePropertyChanged("SpecialUpgradePrice");
                }
            }
        }
        
        [DataMember(IsRequired=true, Order=10)]
        public System.Nullable<System.DateTime> SpecialUpgradePriceEndDate
        {
            get
            {
                return this.SpecialUpgradePriceEndDateField;
            }
            set
            {
                if ((this.SpecialUpgradePriceEndDateField.Equals(value) != true))
                {
                    this.SpecialUpgradePriceEndDateField = value;
                    this.RaisePropertyChanged("SpecialUpgradePriceEndDate");
                }
            }
        }
        
        [DataMember(IsRequired=true, Order=11)]
        public double OrgUpgradePrice
        {
            get
            {
                return this.OrgUpgradePriceField;
            }
            set
            {
                if ((this.OrgUpgradePriceField.Equals(value) != true))
                {
                    this.OrgUpgradePriceField = value;
                    this.RaisePropertyChanged("OrgUpgradePrice");
                }
            }
        }
        
        [DataMember(IsRequired=true, Order=12)]
        public double SpecialPrice
        {
            get
            {
                return this.SpecialPriceField;
            }
            set
            {
                if ((this.SpecialPriceField.Equals(value) != true))
                {
                    this.SpecialPriceField = value;
                    this.RaisePropertyChanged("SpecialPrice");
                }
            }
        }
        
        [DataMember(IsRequired=true, Order=13)]
        public System.Nullable<System.DateTime> SpecialPriceEndDate
        {
            get
            {
                return this.SpecialPriceEndDateField;
            }
            set
            {
                if ((this.SpecialPriceEndDateField.Equals(value) != true))
                {
                    this.SpecialPriceEndDateField = value;
                    this.RaisePropertyChanged("SpecialPriceEndDate");
                }
            }
        }
        
        [DataMember(IsRequired=true, Order=14)]
        public double OrgPrice
        {
            get
            {
                return this.OrgPriceField;
            }
            set
            {
                if ((this.OrgPriceField.Equals(value) != true))
                {
                    this.OrgPriceField = value;
                    this.RaisePropertyChanged("OrgPrice");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
