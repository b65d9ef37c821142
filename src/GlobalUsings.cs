// CMNUtil is DrariLia.CMNUtil; scripts also name it without importing DrariLia.
global using CMNUtil = DrariLia.CMNUtil;
