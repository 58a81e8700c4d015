/*
 * Plain data holders for phone billing: what a phone payment sends, what a subscription check
 * sends, and one country's pack with its code, coin amount, price and currency.
 */
using UnityEngine;

public class PhonePaymentData
{
    public string phoneCompanyId;
    public string packCode;
    public string countryId;
    public string internationalCodeArea;
    public string codeArea;
    public string phoneNumber;
    public string pin;
}

public class PhoneSuscriptionValidationData
{
    public string countryId;
    public string phoneCompanyId;
    public string codeArea;
    public string phoneNumber;
}


public class CountryPackData
{
    public int id;
    public int code;
    public string name;
    public float coinsAmount;
    public float price;
    public string currency;
}
